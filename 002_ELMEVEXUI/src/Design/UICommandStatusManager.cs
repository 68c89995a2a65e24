/*
 * Tracks, for one view data context, where each command of the context's descriptor is shown and
 * what status it currently has. Destinations are fixed in the constructor. A command listed in the
 * controller's navigation menu attribute goes to Navigation. Otherwise a browsable command goes to
 * the context menu and the rest to None. Statuses are computed lazily from the context's model and
 * kept until Refresh clears them, which is why every public getter calls RefreshInner first.
 */
using System.Collections.Generic;
using System.Linq;
using ELMEVEX;
using ELMEVEX.Reflection;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design
{
	public class UICommandStatusManager
	{
		private readonly UIViewDataContextState m_context;
		/// <summary>
		/// Null until first read and again after Refresh; keyed by command name like
		/// m_destinations, so it is not readonly.
		/// </summary>
		private IDictionary<string, IUICommandStatus> m_status;
		private readonly IDictionary<string, UICommandDestination> m_destinations;

		public bool AnyVisibleInContextMenu
		{
			get
			{
				RefreshInner();

				// Both dictionaries are keyed by the names of the same command list, so the
				// destination lookup is made by the same key as the status entry.
				return m_status.Any(x => x.Value.Visible && m_destinations[x.Key] == UICommandDestination.ContextMenu);
			}
		}

		public IEnumerable<KeyValuePair<string, IUICommandStatus>> Statuses
		{
			get
			{
				RefreshInner();

				return m_status.AsEnumerable();
			}
		}

		public IUICommandStatus this[string commandName]
		{
			get
			{
				RefreshInner();

				return m_status.TryGetValueDefault(commandName);
			}
		}

		public UICommandStatusManager(UIViewDataContextState context)
		{
			Guard.ArgumentNotNull(context, nameof(context));

			m_context = context;

			var commandManager = m_context.Context.Descriptor.Commands;
			var navigationMenu = context.Context.Controller?.GetType().TryGetFirstAttribute<UINavigationMenuAttribute>(true);

			// Navigation wins over browsability. Example: browsable commands A and B with the
			// menu's Actions holding B give A to ContextMenu and B to Navigation. With no
			// controller or no attribute, only browsability decides. Duplicate command names make
			// ToDictionary throw ArgumentException.
			m_destinations = navigationMenu != null
				? commandManager.Commands.ToDictionary(x => x.Name, x => navigationMenu.Actions.Contains(x.Name) ? UICommandDestination.Navigation : x.Browsable ? UICommandDestination.ContextMenu : UICommandDestination.None)
				: commandManager.Commands.ToDictionary(x => x.Name, x => x.Browsable ? UICommandDestination.ContextMenu : UICommandDestination.None);
		}

		public void Refresh()
		{
			// Drops only the cached statuses; destinations stay as built, and the next read
			// recomputes statuses from the model the context holds then.
			m_status = null;
		}

		private void RefreshInner()
		{
			if (m_status == null)
			{
				var commandManager = m_context.Context.Descriptor.Commands;

				m_status = commandManager.Commands.ToDictionary(x => x.Name, x => x.GetStatus(m_context.Context.Model));
			}
		}

		public UICommandDestination GetCommandDestination(string commandName)
		{
			Guard.ArgumentNotNull(commandName, nameof(commandName));

			RefreshInner();

			// The dictionary indexer throws KeyNotFoundException for a name that is not one of the
			// descriptor's commands.
			return m_destinations[commandName];
		}
	}
}
