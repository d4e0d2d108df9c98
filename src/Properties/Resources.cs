using System.Drawing;

namespace ClientDemo.Properties {
	// The images of ControlConfirm, embedded from this folder. The art is missing: the PNGs are blank placeholders.
	internal class Resources {
		internal static Bitmap warning { get { return Load("warning"); } }

		internal static Bitmap confirm { get { return Load("confirm"); } }

		internal static Bitmap cancel { get { return Load("cancel"); } }

		private static Bitmap Load(string name) {
			return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("ClientDemo.Properties." + name + ".png"));
		}
	}
}
