using System;
using System.Windows.Forms;

namespace ClientDemo.Example {
	// The one short example: the main window's part, calling the cloud control server and asking with ControlConfirm.
	public class Program {
		// Arguments: gmId, address, session, and an optional message for the dialog.
		[STAThread]
		public static void Main(string[] args) {
			int gmId = int.Parse(args[0]);
			Console.WriteLine("CheckDevice: " + CloudHttp.CheckDevice(gmId));
			Console.WriteLine("UpdateSesssion: " + CloudHttp.UpdateSesssion(args[1], args[2], gmId));
			Console.WriteLine("CheckDevice: " + CloudHttp.CheckDevice(gmId));
			ControlConfirm confirm = args.Length > 3 ? new ControlConfirm(args[3]) : new ControlConfirm();
			bool accepted = confirm.ShowDialog() == DialogResult.OK;
			Console.WriteLine("ChangeModel(" + accepted + "): " + CloudHttp.ChangeModel(gmId, accepted));
			Console.WriteLine("DeleteSession: " + CloudHttp.DeleteSession(gmId));
			Console.WriteLine("CheckDevice: " + CloudHttp.CheckDevice(gmId));
		}
	}
}
