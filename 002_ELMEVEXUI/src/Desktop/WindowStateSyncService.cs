/*
 * Feeds window-state syncing a fixed settings context passed in at construction. Saving persists
 * that context only when it is a SettingsContext.
 */
namespace ELMEVEX.UI.Desktop
{
	using System.Windows;
	using ELMEVEX.Settings;
	using ELMEVEX.Utils;
	using System.Windows.Forms;

	/// <exclude/>
	public class WindowStateSyncService : WindowStateSyncServiceBase
	{
		private readonly ISettingsContext m_settingsContext;

		/// <exclude/>
		public WindowStateSyncService(ISettingsContext settingsContext)
		{
			// A null context would break loading and saving later, so it is rejected here.
			Guard.ArgumentNotNull(settingsContext, nameof(settingsContext));

			m_settingsContext = settingsContext;
		}

		/// <exclude/>
		protected override ISettingsContext LoadSettingsContext()
		{
			return m_settingsContext;
		}

		/// <exclude/>
		protected override void SaveSettingsContext(ISettingsContext context)
		{
			// The passed context is ignored; the stored root context is the one saved.
			var settingsContext = m_settingsContext as SettingsContext;
			settingsContext?.Save();
		}
	}
}
