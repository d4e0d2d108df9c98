using System;

namespace ClientDemo {
	// The client's main window is not in this project: only the setting that CloudHttp reads is here.
	public class Mainframe {
		// The cloud control server: the environment variable CLOUD_URL, else this machine.
		public static readonly string CLOUD_URL = Environment.GetEnvironmentVariable("CLOUD_URL") ?? "http://localhost:8080";
	}
}
