using System;
using System.IO;
using ELMEVEX.Settings;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty directory, and
        /// Dispose removes it afterwards.
        /// </summary>
        private readonly string m_directory = Path.Combine(Path.GetTempPath(), "elmevex-settings-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_directory))
                Directory.Delete(m_directory, true);
        }

        public class Window
        {
            public int Width { get; set; }
        }

        [Fact]
        public void SettingsAreSavedAndLoadedAgain()
        {
            var provider = new LocalSettingsContextProvider(m_directory);
            using (LocalSettingsContext context = provider.CreateContext(typeof(Window), "Main"))
            {
                context["Title"] = "hello";
                // The key has spaces around it, but it is read back as "Count" at 175, so keys are
                // trimmed.
                context[" Count "] = 5;
                Assert.True(context.NeedSave);
                context.Save();
                // The settings file is named after the context name with ".config" added.
                Assert.EndsWith("Main.config", context.SettingsFileName);
                Assert.True(File.Exists(context.SettingsFileName));
            }

            // A new context with the same type and name reads the file saved above.
            using (LocalSettingsContext context = provider.CreateContext(typeof(Window), "Main"))
            {
                Assert.Equal("hello", context["Title"]);
                Assert.Equal(5, context.TryGetValueDefault<int>("Count"));
                // A key that was never stored gives back the default that is passed in.
                Assert.Equal(7, context.TryGetValueDefault("Missing", 7));
            }
        }

        [Fact]
        public void BoundPropertiesArePushedAndSavedOnDispose()
        {
            var provider = new LocalSettingsContextProvider(m_directory);
            var window = new Window();
            // This context is never saved explicitly; the values restored at 198 come from the
            // save that Dispose makes.
            using (SettingsContext context = provider.CreateContext("window.config"))
            {
                // No value is stored yet, so the default 640 is written to the object at once. At
                // Dispose the property's current value, 800, is saved.
                context.AddBinding("Width", window, x => x.Width, 640);
                Assert.Equal(640, window.Width);
                window.Width = 800;
                context["Other"] = "x";
            }

            var restored = new Window();
            using (SettingsContext context = provider.CreateContext("window.config"))
            {
                context.AddBinding("Width", restored, x => x.Width, 640);
            }
            Assert.Equal(800, restored.Width);

            // A name with a path separator in it is rejected.
            Assert.Throws<ArgumentException>(() => provider.CreateContext("bad/name"));
        }
    }
}
