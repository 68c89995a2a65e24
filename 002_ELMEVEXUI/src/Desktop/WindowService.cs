/*
 * Attaches services to a window. Each service gets its owning window through the collection. It is
 * started when registered and stopped when unregistered or when the window closes. The IsActive
 * flag shared by these paths keeps Stop from running twice after one Start.
 */
namespace ELMEVEX.UI.Desktop
{
	using System;
	using System.Windows;
	using System.Windows.Forms;
	using ELMEVEX.Collections.ObjectModel;
	using ELMEVEX.Settings;

	/// <exclude/>
	public abstract class WindowService
	{
		/// <exclude/>
		protected internal IWindow Window { get; internal set; }

		/// <exclude/>
		protected internal bool IsActive { get; internal set; }

		/// <exclude/>
		protected internal abstract void Start();

		/// <exclude/>
		protected internal abstract void Stop();

	}

	/// <exclude/>
	public sealed class WindowServiceCollection : OwnerListCollection<IWindow, WindowService>
	{
		/// <exclude/>
		public WindowServiceCollection(IWindow owner)
			: base(owner, x => x.Window, (x, v) => { x.Window = v; })
		{
			// Closing the window stops the services that are still active, even if they are never
			// unregistered.
			owner.Closed += Owner_Closed;
		}

		/// <exclude/>
		protected override void RegisterComplete(WindowService value)
		{
			// Start runs before the flag is set, so if Start throws, the service stays inactive
			// and Stop is never called for it.
			value.Start();
			value.IsActive = true;
		}

		/// <exclude/>
		protected override void Unregister(WindowService value)
		{
			// Skips services that Owner_Closed has already stopped.
			if (value.IsActive)
			{
				value.Stop();
				value.IsActive = false;
			}
		}

		private void Owner_Closed(object sender, EventArgs e)
		{
			// Services stay in the collection after closing; they are only marked inactive.
			foreach (WindowService service in this)
			{
				if (service.IsActive)
				{
					service.Stop();
					service.IsActive = false;
				}
			}
		}

	}

}
