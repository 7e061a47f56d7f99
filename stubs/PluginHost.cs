// Stand-in for the host program's plug-in interface (PluginInterface): it keeps the registered
// plug-ins and passes plug-in events to every subscriber. The real host program can't be had here.
using System;
using System.Collections.Generic;

namespace PluginInterface
{
	/// <summary>
	/// Signature of the host's plug-in events.
	/// </summary>
	public delegate void PluginEvent(object sender, PluginEventArgs e);

	/// <summary>
	/// Base class of everything a plug-in raises through the host.
	/// </summary>
	public class PluginEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The host: plug-ins are registered by their type and raise their events through it.
	/// </summary>
	public class PluginHost
	{
		private readonly List<object> m_Plugins = new List<object>();

		/// <summary>
		/// Reaches every subscriber when a plug-in raises an event.
		/// </summary>
		public event PluginEvent PluginEvent;

		/// <summary>
		/// Registers a plug-in and returns it.
		/// </summary>
		public T Register<T>(T plugin)
		{
			m_Plugins.Add(plugin);
			return plugin;
		}

		/// <summary>
		/// The registered plug-in of the given type, or null.
		/// </summary>
		public object GetInstance(Type type)
		{
			return m_Plugins.Find(type.IsInstanceOfType);
		}

		/// <summary>
		/// Passes a plug-in's event to every subscriber.
		/// </summary>
		public void RaisePluginEvent(object sender, PluginEventArgs e)
		{
			PluginEvent?.Invoke(sender, e);
		}
	}
}
