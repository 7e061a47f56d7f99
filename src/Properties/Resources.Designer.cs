namespace Plugin.UI.ScriptEngine.Properties
{
	/// <summary>
	/// The plug-in's images (Resources.resx).
	/// </summary>
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// The resource manager of this class.
		/// </summary>
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("Plugin.UI.ScriptEngine.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static System.Drawing.Bitmap pictureHeader_Image_old
		{
			get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pictureHeader_Image_old"); }
		}
	}
}
