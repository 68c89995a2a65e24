/*
 * Plays one audio file by sending MCI command strings through winmm, every command addressing the
 * alias MediaFile, and shows progress in a time label painted as a bar. Setting AudioFile closes
 * any open device, and PlayPause opens the file on demand and toggles playback. A 500 ms timer
 * refreshes the label and stops playback at the end. Dragging or clicking on the label seeks
 * proportionally, and the track bar sets the volume. MakeBackUp and LoadBackUp save and restore
 * the file, position and playing state across a close.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Icons = ELMEVEX.UI.Resources.Icons;

namespace ELMEVEX.UI.Forms.Controls.Media
{
	public partial class Player : UserControl
	{
		/// <summary>
		/// Sends one MCI command string; when a reply is requested, it is written into the buffer
		/// up to the given length.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "mciSendString")]
		static extern long mciSendString(string command, StringBuilder returnStr, int returnLength, IntPtr callback);

		#region Private fields

		private StringFormat nameStringFormat = new StringFormat();
		private bool m_backUp;
		private long m_backUpCurrentPosition;
		private bool backUpPlaying;
		private AudioFile backUpAudioFile;

		/// <summary>
		/// Volume on the 0 to 1000 scale also used by the volume track bar.
		/// </summary>
		private int _volumeAll = 500;
		private AudioFile _audioFile;
		private Timer timer = new Timer();
		private bool _muteAll;

		#endregion

		#region Public properties

		public AudioFile AudioFile
		{
			get { return _audioFile; }
			set
			{
				Close();
				_audioFile = value;
				PB_PlayPause.Enabled = value != null;
			}
		}

		public bool Active => _audioFile != null;

		public bool Opened { get; private set; }
		public bool Playing { get; private set; }
		/// <summary>
		/// True whenever a file is open and the position differs from Length; Playing is not
		/// consulted.
		/// </summary>
		public bool Paused => Opened && CurrentPosition != Length;
		public long Length { get; private set; }
		/// <summary>
		/// Queries MCI on every read, in milliseconds once Open has set the time format. A closed
		/// device or an unparsable reply gives 0.
		/// </summary>
		public long CurrentPosition
		{
			get
			{
				if (Opened)
				{
					var position = new StringBuilder(128);
					SendMessageToWimm("status MediaFile position", position, 128, IntPtr.Zero);
					try
					{
						return Convert.ToInt64(position.ToString());
					}
					catch
					{	
					}	
				}
				return 0;
			}
		}

		public bool MuteAll
		{
			get { return _muteAll; }
			set
			{
				_muteAll = value;
				if (_muteAll)
					SendMessageToWimm("setaudio MediaFile off");
				else
					SendMessageToWimm("setaudio MediaFile on");
			}
		}

		public int VolumeAll
		{
			get { return _volumeAll; }
			set
			{
				// Out-of-range values are ignored and the previous volume stays.
				if (value >= 0 && value <= 1000)
				{
					_volumeAll = value;
					SendMessageToWimm(string.Format("setaudio MediaFile volume to {0}", _volumeAll));
				}
			}
		}

		#endregion

		#region ctor

		public Player()
		{
			InitializeComponent();
			timer.Interval = 500;
			timer.Tick += ActualizeTime;
			nameStringFormat.Alignment = StringAlignment.Center;
			nameStringFormat.LineAlignment = StringAlignment.Center;
			nameStringFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		#endregion
		
		#region Public methods

		#region Processing

		private void SendMessageToWimm(string command)
		{
			SendMessageToWimm(command, null, 0, IntPtr.Zero);
		}

		private void SendMessageToWimm(string command, StringBuilder returnStr, int returnLength, IntPtr callback)
		{
			CheckForError(mciSendString(command, returnStr, returnLength, callback));
		}

		#endregion

		public void Open()
		{
			if (!Active) return;

			// Close runs first so the "MediaFile" alias is free; opening the alias again while it
			// is still in use would not load the new file. Close also forgets the file, so it is
			// kept across the call.
			var audioFile = _audioFile;
			Close();
			_audioFile = audioFile;
			SendMessageToWimm(@"open """ + _audioFile.FileLocation + @""" type mpegvideo alias MediaFile");
			SendMessageToWimm(@"set MediaFile time format milliseconds");
			SendMessageToWimm(@"set MediaFile seek exactly on");

			var time = new StringBuilder(128);
			// Length keeps its previous value if the reply cannot be parsed.
			SendMessageToWimm("status MediaFile length", time, 128, IntPtr.Zero);
			try
			{
				Length = Convert.ToInt64(time.ToString());
			}
			catch
			{
			}

			Opened = true;
			Playing = false;
			ActualizeTime(null, null);
		}

		/// <summary>
		/// Does nothing unless a file is opened, so an unopened file stays assigned. Otherwise it
		/// stops playback, releases the alias and forgets the file.
		/// </summary>
		public void Close()
		{
			if (Opened)
			{
				Stop();
				SendMessageToWimm("close MediaFile");
				Opened = false;
				Playing = false;
				L_Time.Text = "";
				_audioFile = null;
			}
		}

		/// <summary>
		/// Only the stored values change; SetAllSettings applies them on the next play.
		/// </summary>
		public void ResetSettings()
		{
			Close();
			
			_muteAll = false;
			_volumeAll = 1000;
		}

		public void PlayPause()
		{
			if (!Opened)
				Open();

			if (Playing)
				SendMessageToWimm("pause MediaFile");
			else
			{
				// fixes a known bug in MCI: a playback of an mp3 with unset position starts from the end
				Seek(CurrentPosition);
				// Volume and mute are reapplied on every play because they may have been set while no
				// device was open.
				SetAllSettings();
				SendMessageToWimm("play MediaFile");
			}
			
			// The timer is restarted on play and stopped when paused.
			Playing = !Playing;
			if(Playing)
			{
				if (timer.Enabled)
					timer.Stop();
				timer.Start();
			}
			else if (Paused)
			{
				if (timer.Enabled)
					timer.Stop();
			}

			if (!Playing)
				PB_PlayPause.Image = Icons.play_16x16;
			else
				PB_PlayPause.Image = Icons.pause_16x16;
		}

		public void Seek(long millisecs)
		{
			// Positions past Length are ignored. Play is sent again while Playing, so playback
			// continues from the new position.
			if (Opened && millisecs <= Length)
			{
				SendMessageToWimm($"seek MediaFile to {millisecs}");
				if (Playing)
					SendMessageToWimm("play MediaFile");
				ActualizeTime(null, null);
			}
		}

		public void Stop()
		{
			// Rewinds before stopping so a later play starts from the beginning; the icon is reset
			// in every case.
			if (Playing || Paused)
			{
				Playing = false;
				SendMessageToWimm("seek MediaFile to start");
				SendMessageToWimm("stop MediaFile");
			}
			PB_PlayPause.Image = Icons.play_16x16;
		}

		/// <summary>
		/// Values are copied before Close, which clears the file and playing state.
		/// </summary>
		public void MakeBackUp()
		{
			if (Opened)
			{
				backUpAudioFile = _audioFile;
				backUpPlaying = Playing;
				m_backUpCurrentPosition = CurrentPosition;
				m_backUp = true;
				Close();
			}
		}

		public void LoadBackUp()
		{
			if (m_backUp)
			{
				// The order matters: AudioFile enables the button, Open loads the file, Seek
				// restores the position (for example 42000 ms), and PlayPause resumes only if the
				// file was playing.
				AudioFile = backUpAudioFile;
				Open();
				Seek(m_backUpCurrentPosition);
				if (backUpPlaying)
					PlayPause();
				m_backUp = false;
			}
		}

		public void CheckForError(long error)
		{
		}

		#endregion

		#region Private methods

		private void SetAllSettings()
		{
			SendMessageToWimm(string.Format("setaudio MediaFile volume to {0}", _volumeAll));
			MuteAll = _muteAll;
		}
		private void ActualizeTime(object sender, EventArgs e)
		{
			if (Opened)
			{
				L_Time.Invalidate();
				
				// Positions are milliseconds cast to int, so 65000 ms shows as 00:01:05 and the
				// label reads like 00:01:05 - 00:03:20.
				var currentMilliSeconds = new TimeSpan(0, 0, 0, 0, (int) CurrentPosition);
				var endMilliSeconds = new TimeSpan(0, 0, 0, 0, (int)Length);
				L_Time.Text = currentMilliSeconds + " - " + endMilliSeconds;

				// Reaching Length stops and rewinds the file.
				if (currentMilliSeconds == endMilliSeconds)
				{
					Stop();
				}
			}
		}

		#endregion

		private void PB_PlayPause_Click(object sender, EventArgs e)
		{
			PlayPause();
		}

		private void PB_Stop_Click(object sender, EventArgs e)
		{
			Stop();
		}

		private void TB_Volume_Scroll(object sender, EventArgs e)
		{
			VolumeAll = TB_Volume.Value;
		}

		private void L_Name_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(Color.White);
			if (Opened)
			{
				// The bar width is L_Time.Width * position / Length in integer arithmetic, with a
				// Length of 0 treated as 1. Width 230, position 30000 and length 120000 give 57.
				var rect = new RectangleF(0, 0, L_Time.Width * CurrentPosition / (Length == 0 ? 1 : Length), L_Time.Height);
				if (rect.Width != 0)
				{
					var brush = new LinearGradientBrush(rect, Color.SkyBlue, Color.DeepSkyBlue, LinearGradientMode.Horizontal);
					e.Graphics.FillRectangle(brush, rect);
				}
			}
			e.Graphics.DrawString(L_Time.Text, L_Time.Font, Brushes.Black, new RectangleF(0, 0, L_Time.Width, L_Time.Height), nameStringFormat);
		}

		private void L_Name_MouseMove(object sender, MouseEventArgs e)
		{
			// The x coordinate maps linearly onto the file: Length 120000, width 230 and x 115
			// seek to 60000.
			if(Opened && e.Button == MouseButtons.Left)
				Seek(Length * e.X / L_Time.Width);
		}

		private void L_Name_MouseUp(object sender, MouseEventArgs e)
		{
			if (Opened)
				Seek(Length * e.X / L_Time.Width);
		}
	}

	/// <summary>
	/// Carries only the path that Open puts into the MCI open command.
	/// </summary>
	public class AudioFile
	{
		public string FileLocation { get; }

		public AudioFile(string fileLocation)
		{
			FileLocation = fileLocation;
		}
	}
}
