using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.UI.Forms.Controls.Media;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// The audio player without playing: it plays through winmm's mciSendString, which Linux lacks,
    /// so only its buttons and position bar are checked.
    /// </summary>
    public class MediaTests
    {
        [Fact]
        public void PlayerShowsItsPlayButtonPositionBarAndVolumeAndEnablesPlayOnceAFileIsSet()
        {
            using (var form = new Form { ClientSize = new Size(600, 100) })
            {
                var player = new Player();
                form.Controls.Add(player);
                form.Show();
                T Part<T>(string name) where T : Control => (T)player.Controls.Find(name, true).Single();
                var play = Part<PictureBox>("PB_PlayPause");
                var bar = Part<Label>("L_Time");
                var volume = Part<TrackBar>("TB_Volume");

                Assert.False(play.Enabled);
                Assert.Equal(new Size(16, 16), play.Image.Size);
                Assert.Equal(1000, volume.Maximum);
                Assert.Equal(player.VolumeAll, volume.Value);

                player.AudioFile = new AudioFile("/tmp/song.mp3");
                Assert.True(play.Enabled);
                Assert.True(player.Active);
                Assert.False(player.Opened);

                // The bar stretches with the player, the volume stays at its right edge.
                player.Width = 500;
                Application.DoEvents();
                Control volumePanel = volume.Parent;
                Assert.Equal(player.Width, volumePanel.Right);
                Assert.True(bar.Parent.Right < volumePanel.Left && bar.Parent.Left > play.Right);
                Assert.Equal(232 + 149, bar.Parent.Width);

                // Nothing is open, so the bar is painted empty, without progress.
                using (var image = new Bitmap(bar.Width, bar.Height))
                {
                    bar.DrawToBitmap(image, new Rectangle(Point.Empty, bar.Size));
                    Assert.Equal(Color.White.ToArgb(), image.GetPixel(5, bar.Height / 2).ToArgb());
                }
            }
        }
    }
}
