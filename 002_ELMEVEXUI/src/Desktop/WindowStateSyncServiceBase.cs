/*
 * Stores a window's location, size and state in settings and restores them. Start subscribes to
 * Closed and loads at once, and closing the window saves. Values live in a child context named
 * after every screen's resolution, so each monitor arrangement keeps its own set. Subclasses
 * supply the context and how it is persisted. They may also adjust the window in
 * CorrectWindowState after loading.
 */
namespace ELMEVEX.UI.Desktop
{
	using System;
	using System.Linq;
	using System.Windows;
	using ELMEVEX.Settings;
	using ELMEVEX.Utils;
	using System.Windows.Forms;
	using System.Text;

	/// <exclude/>
	public abstract class WindowStateSyncServiceBase : WindowService
	{
		//NOTE: На одном мониторе - один набор настроек для всех разрешений.
		//      На двух мониторах одинакового размера и одинакового разрешения конкретные экраны окон будут перепутаны.
		//      На мониторах с разным разрешением назначение экрана может быть определено точно.

		private const string LocationSettingName = "Window.Location";
		/// <summary>
		/// Stored as text: size as "W,H", location as "X,Y", state as a WindowState name.
		/// </summary>
		private const string SizeSettingName = "Window.Size";
		private const string StateSettingName = "Window.State";

		/// <exclude/>
		protected abstract ISettingsContext LoadSettingsContext();

		/// <exclude/>
		protected abstract void SaveSettingsContext(ISettingsContext context);

		/// <exclude/>
		protected internal override void Start()
		{
			Window.Closed += WindowOnClosed;
			// Loading happens after subscribing, so a window restored here is still saved on
			// close.
			LoadState();
		}

		/// <exclude/>
		protected internal override void Stop()
		{
			// Stopping only unsubscribes; it does not save.
			Window.Closed -= WindowOnClosed;
		}

		private void WindowOnClosed(object sender, EventArgs eventArgs)
		{
			SaveState();
		}

		/// <exclude/>
		public void LoadState()
		{
			IWindow window = Window;
			if (window == null) return;

			ISettingsContext settingsContext = GetSettingsContextForDesktop();
			// Without settings the window still goes through CorrectWindowState.
			if (settingsContext == null)
			{
				CorrectWindowState();
				return;
			}

			string locationText = settingsContext[LocationSettingName] as string;
			var pointConverter = new PointConverter();
			// Each entry is checked on its own, so a missing or invalid size does not block
			// restoring the location or state.
			if (locationText != null && pointConverter.IsValid(locationText))
			{
				window.Location = Point.Parse(locationText);
			}

			string sizeText = settingsContext[SizeSettingName] as string;
			var sizeConverter = new SizeConverter();
			if (sizeText != null && sizeConverter.IsValid(sizeText))
			{
				window.Size = Size.Parse(sizeText);
			}

			string stateText = settingsContext[StateSettingName] as string;
			WindowState state;
			if (stateText != null && Enum.TryParse(stateText, out state))
			{
				window.WindowState = state;
			}

			// Runs after all stored values are applied, so it sees the final bounds and state.
			CorrectWindowState();
		}

		/// <exclude/>
		public void SaveState()
		{
			IWindow window = Window;
			if (window == null) return;

			// RestoreBounds holds the normal bounds even while maximized or minimized; if it is
			// null, nothing is written.
			Rect? restoreBounds = window.RestoreBounds;
			if (restoreBounds == null) return;

			ISettingsContext settingsContext = GetSettingsContextForDesktop();
			if (settingsContext == null) return;

			// The casts truncate, so an X of 10.7 is stored as "10".
			settingsContext[LocationSettingName] = $"{(int)restoreBounds.Value.X},{(int)restoreBounds.Value.Y}";
			settingsContext[SizeSettingName] = $"{(int)restoreBounds.Value.Width},{(int)restoreBounds.Value.Height}";
			// A minimized window is saved as Normal so that it does not reopen minimized.
			if (window.WindowState != WindowState.Minimized)
			{
				settingsContext[StateSettingName] = window.WindowState.ToString();
			}
			else
			{
				settingsContext[StateSettingName] = WindowState.Normal.ToString();
			}

			SaveSettingsContext(settingsContext);
		}

		/// <exclude/>
		protected virtual void CorrectWindowState()
		{
			//NOTE: Обрезать бордюры, впихать в монитор и т.п. (если надо)
		}

		private ISettingsContext GetSettingsContextForDesktop()
		{
			ISettingsContext settingsContext = LoadSettingsContext();
			if (settingsContext == null) return null;

			string screensSettings = GetScreenResolutionSettings();
			// With no screens listed, the key is empty and the root context is used directly.
			if (String.IsNullOrEmpty(screensSettings)) return settingsContext;

			// For example, a 1920x1080 screen at left 0 and a 1280x1024 screen to its right, both
			// at top 0, give "Screens_1920x1080_1280x1024".
			return new ChildSettingsContext(settingsContext, "Screens_" + screensSettings);
		}

		private string GetScreenResolutionSettings()
		{
			StringBuilder settings = new StringBuilder();
			// Sorting by top and then left makes the key independent of the order in which screens
			// are enumerated.
			foreach (Screen screen in Screen.AllScreens.OrderBy(x => x.Bounds.Top).ThenBy(x => x.Bounds.Left))
			{
				if (settings.Length > 0) settings.Append('_');
				settings.Append(screen.Bounds.Size.Width);
				settings.Append('x');
				settings.Append(screen.Bounds.Size.Height);
			}
			return settings.ToString();
		}

	}
}
