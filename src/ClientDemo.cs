/*
 * Reports remote-session state to a cloud control service with HTTP GET requests and asks the
 * local user for consent through a borderless dialog. CloudHttp builds query URLs from the
 * Mainframe.CLOUD_URL base and sends them through HttpUtil.Get, which returns null on failure
 * instead of throwing. Calls that read the reply parse it as JSON and treat a status of 0 as
 * success. Calls that ignore the reply succeed once the request completes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Drawing.Imaging;
using System.Net;

using System.Timers;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Thread = System.Threading.Thread;

namespace ClientDemo {
	public class CloudHttp {

		/// <summary>
		/// string.Format fills the placeholders in argument order: session, address, gmId,
		/// soundSession.
		/// </summary>
		private static string RECORD_SESSION_URL = Mainframe.CLOUD_URL + "/control/session/record?session={0}&address={1}&gmId={2}&soundSession={3}";

		private static string CHECK_DEVICE_URL   = Mainframe.CLOUD_URL + "/control/device/check?gmId={0}";

		private static string MODEL_CHANGE_URL   = Mainframe.CLOUD_URL + "/control/model/change?gmId={0}&visitModel={1}";

		private static string DELETE_SESSION_URL = Mainframe.CLOUD_URL + "/control/session/delete?gmId={0}";

		public static bool UpdateSesssion(String loginAddr, String desktopSession, int gmId, String soundSession = "") {
			// An empty string in either argument skips the request and returns false. This check
			// runs outside the try, so both arguments must be non-null.
			if(!loginAddr.Equals("") && !desktopSession.Equals("")) {
				try {
					string result = HttpUtil.Get(string.Format(RECORD_SESSION_URL,
						desktopSession,
						loginAddr,
						gmId, soundSession), true);
					if(result == null) {
						return false;
					} else {
						JObject root = (JObject) JsonConvert.DeserializeObject(result);
						// If the reply has no numeric status, the cast throws and the catch turns
						// that into false.
						return (int)root["status"] == 0;
					}
				} catch {
					return false;
				}
			} else {
				return false;
			}
        }

        public static bool DeleteSession(int gmId) {
            try
            {
				// Get with needResult false returns "" for any response, so only a failed request
				// gives false here.
				return HttpUtil.Get(string.Format(DELETE_SESSION_URL, gmId), false) != null;
            } catch {
                return false;
            }
        }

		public static bool CheckDevice(int gmId) {
			try {
				string result = HttpUtil.Get(string.Format(CHECK_DEVICE_URL, gmId), true);
				if(result == null) {
					return false;
				} else {
					JObject root = (JObject) JsonConvert.DeserializeObject(result);
					// Both conditions must hold: for example, {"status":0,"data":false} yields
					// false.
					return (int)root["status"] == 0 && (bool)root["data"] == true;
				}
			} catch {
				return false;
			}
        }

		public static bool ChangeModel(int gmId, bool visitModel) {
			try
			{
				// string.Format writes the bool as "True" or "False" in the query.
				return HttpUtil.Get(string.Format(MODEL_CHANGE_URL, gmId, visitModel), false) != null;
			} catch {
				return false;
			}
		}
	}

	public class HttpUtil {
		/// <summary>
		/// Returns the UTF-8 body when needResult is true and "" when it is false. Returns null if
		/// creating, sending or reading the request throws, including HTTP error statuses that
		/// GetResponse raises as WebException.
		/// </summary>
		public static string Get(string url, bool needResult = true) {
			try {
				HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(url);
				Request.Method = "GET";
				Request.ContentType = "text/html;charset=UTF-8";
				HttpWebResponse Response = (HttpWebResponse)Request.GetResponse();
				if(needResult) {
					Stream resStream = Response.GetResponseStream();
					StreamReader resSr = new StreamReader(resStream, Encoding.GetEncoding("utf-8"));
					string resResult;
					try {
						resResult = resSr.ReadToEnd();
					} finally {
						resSr.Close();
						resStream.Close();
					}
					return resResult;
				} else {
					// The body is not read, and closing the response releases the connection.
					Response.Close();
					return "";
				}
            } catch {
                return null;
            }
        }
	}

	public class ControlConfirm:Form {
		private System.ComponentModel.IContainer components;

		private Label label1;

		private PictureBox pictureBox1;

		private PictureBox pictureConfirm;

		private Label labelConfirm;

		private PictureBox pictureCancel;

		private Label labelCancel;

		public ControlConfirm() {
			InitializeComponent();
		}

		/// <summary>
		/// Replaces the default prompt, which asks whether to accept others operating this
		/// computer.
		/// </summary>
		public ControlConfirm(String message) {
			InitializeComponent();
			label1.Text = message;
		}

		/// <summary>
		/// Both the confirm image and the confirm label route here, so either one closes the dialog
		/// with OK for a ShowDialog caller. CancelClick does the same with Cancel.
		/// </summary>
		private void AcceptClick(object sender, EventArgs e) {
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void CancelClick(object sender, EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// StartPosition is Manual, so the caller must set Location before showing the dialog.
		/// </summary>
		private void InitializeComponent() {
			this.label1 = new Label();
			this.pictureBox1 = new PictureBox();
			this.pictureConfirm = new PictureBox();
			this.labelConfirm = new Label();
			this.pictureCancel = new PictureBox();
			this.labelCancel = new Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureConfirm)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureCancel)).BeginInit();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft YaHei UI",12f);
			this.label1.Location = new System.Drawing.Point(75,40);
			this.label1.Margin = new System.Windows.Forms.Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(218,21);
			this.label1.TabIndex = 0;
			this.label1.Text = "是否接受他人操控您的电脑？";
			this.pictureBox1.Image = global::ClientDemo.Properties.Resources.warning;
			this.pictureBox1.Location = new System.Drawing.Point(20,29);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(38,38);
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			this.pictureConfirm.Cursor = Cursors.Hand;
			this.pictureConfirm.Image = global::ClientDemo.Properties.Resources.confirm;
			this.pictureConfirm.Location = new System.Drawing.Point(124,91);
			this.pictureConfirm.Name = "pictureConfirm";
			this.pictureConfirm.Size = new System.Drawing.Size(80,32);
			this.pictureConfirm.TabIndex = 4;
			this.pictureConfirm.TabStop = false;
			this.pictureConfirm.Click += new EventHandler(this.AcceptClick);
			this.labelConfirm.AutoSize = true;
			this.labelConfirm.Cursor = Cursors.Hand;
			this.labelConfirm.Font = new System.Drawing.Font("Microsoft YaHei UI",10f);
			this.labelConfirm.ForeColor = System.Drawing.Color.FromArgb(86,86,86);
			this.labelConfirm.Location = new System.Drawing.Point(145,96);
			this.labelConfirm.Name = "labelConfirm";
			this.labelConfirm.Size = new System.Drawing.Size(37,20);
			this.labelConfirm.TabIndex = 5;
			this.labelConfirm.Text = "确定";
			this.labelConfirm.Click += new EventHandler(this.AcceptClick);
			this.pictureCancel.Cursor = Cursors.Hand;
			this.pictureCancel.Image = global::ClientDemo.Properties.Resources.cancel;
			this.pictureCancel.Location = new System.Drawing.Point(224,91);
			this.pictureCancel.Name = "pictureCancel";
			this.pictureCancel.Size = new System.Drawing.Size(80,32);
			this.pictureCancel.TabIndex = 6;
			this.pictureCancel.TabStop = false;
			this.pictureCancel.Click += new EventHandler(this.CancelClick);
			this.labelCancel.AutoSize = true;
			this.labelCancel.BackColor = System.Drawing.Color.FromArgb(102,144,252);
			this.labelCancel.Cursor = Cursors.Hand;
			this.labelCancel.Font = new System.Drawing.Font("Microsoft YaHei UI",10f);
			this.labelCancel.ForeColor = System.Drawing.Color.White;
			this.labelCancel.Location = new System.Drawing.Point(247,96);
			this.labelCancel.Name = "labelCancel";
			this.labelCancel.Size = new System.Drawing.Size(37,20);
			this.labelCancel.TabIndex = 7;
			this.labelCancel.Text = "取消";
			this.labelCancel.Click += new EventHandler(this.CancelClick);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f,12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			base.ClientSize = new System.Drawing.Size(320,137);
			base.Controls.Add(this.labelCancel);
			base.Controls.Add(this.pictureCancel);
			base.Controls.Add(this.labelConfirm);
			base.Controls.Add(this.pictureConfirm);
			base.Controls.Add(this.pictureBox1);
			base.Controls.Add(this.label1);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Name = "ControlConfirm";
			base.StartPosition = FormStartPosition.Manual;
			this.Text = "comfirm";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureConfirm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureCancel)).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
