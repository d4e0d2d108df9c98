/*
 * Tests the client's calls to the cloud control server by opening an HttpListener on
 * Mainframe.CLOUD_URL for one request, recording the path and query the client sent and answering
 * with a chosen body. Each CloudHttp test checks both the URL that was built and the boolean
 * result for a given reply. A call made after Serve has returned finds no listener, so it checks
 * the failure result. The last test shows ControlConfirm modally and clicks one of its controls by
 * reflection.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ClientDemo.Tests {
	// One class, so that the tests that listen on Mainframe.CLOUD_URL never run at the same time.
	public class ClientDemoTests {
		// Runs call while a listener on the cloud URL answers body; gives the path and query it got, or null.
		private static string Serve(string body, Action call) {
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(Mainframe.CLOUD_URL + "/");
			listener.Start();
			string got = null;
			try {
				// Only the first request is answered. got is set before the response is closed, so
				// a call that waits for the reply sees it set; a call that sends nothing leaves it
				// null.
				listener.GetContextAsync().ContinueWith(t => {
					got = t.Result.Request.Url.PathAndQuery;
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					t.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
					t.Result.Response.Close();
				});
				call();
			} finally {
				// Closing in finally frees the prefix even if call throws, so the next test can
				// listen on the same URL.
				listener.Close();
			}
			return got;
		}

		[Fact]
		public void UpdateSesssionRecordsTheSession() {
			bool ok = false;
			string got = Serve("{\"status\":0}", () => ok = CloudHttp.UpdateSesssion("host1", "s1", 7, "a1"));
			// The expected query order is session, address, gmId, then soundSession.
			Assert.Equal("/control/session/record?session=s1&address=host1&gmId=7&soundSession=a1", got);
			Assert.True(ok);
		}

		[Fact]
		public void UpdateSesssionFails() {
			bool ok = true;
			// With an empty address or session, the null shows that no request reached the
			// listener.
			Assert.Null(Serve("{\"status\":0}", () => ok = CloudHttp.UpdateSesssion("", "s1", 7)));
			Assert.False(ok);
			Assert.Null(Serve("{\"status\":0}", () => ok = CloudHttp.UpdateSesssion("host1", "", 7)));
			Assert.False(ok);
			// Here the request is sent, but a status of 1 still gives false.
			Serve("{\"status\":1}", () => ok = CloudHttp.UpdateSesssion("host1", "s1", 7));
			Assert.False(ok);
		}

		[Fact]
		public void CheckDeviceNeedsStatusZeroAndData() {
			bool ok = false;
			Assert.Equal("/control/device/check?gmId=7", Serve("{\"status\":0,\"data\":true}", () => ok = CloudHttp.CheckDevice(7)));
			Assert.True(ok);
			// A status of 0 is not enough: data false gives false.
			Serve("{\"status\":0,\"data\":false}", () => ok = CloudHttp.CheckDevice(7));
			Assert.False(ok);
		}

		[Fact]
		public void ChangeModelSendsTheModel() {
			bool ok = false;
			// A bool in the query reads True, as .NET formats it, and an empty reply still counts
			// as success.
			Assert.Equal("/control/model/change?gmId=7&visitModel=True", Serve("", () => ok = CloudHttp.ChangeModel(7, true)));
			Assert.True(ok);
			// With no listener left, the call has to return false.
			Assert.False(CloudHttp.ChangeModel(7, true));
		}

		[Fact]
		public void DeleteSessionSendsTheDevice() {
			bool ok = false;
			Assert.Equal("/control/session/delete?gmId=7", Serve("", () => ok = CloudHttp.DeleteSession(7)));
			Assert.True(ok);
			Assert.False(CloudHttp.DeleteSession(7));
		}

		[Fact]
		public void GetGivesBodyEmptyOrNull() {
			string result = null;
			Serve("body", () => result = HttpUtil.Get(Mainframe.CLOUD_URL + "/x"));
			Assert.Equal("body", result);
			// With false as the second argument, the result is "" although the server sent "body";
			// with no listener at all, the result is null.
			Serve("body", () => result = HttpUtil.Get(Mainframe.CLOUD_URL + "/x", false));
			Assert.Equal("", result);
			Assert.Null(HttpUtil.Get(Mainframe.CLOUD_URL + "/x"));
		}

		[Fact]
		public void ControlConfirmAsksAndAnswers() {
			Assert.Equal("是否接受他人操控您的电脑？", new ControlConfirm().Controls["label1"].Text);
			ControlConfirm confirm = new ControlConfirm("message");
			Assert.Equal("message", confirm.Controls["label1"].Text);
			Assert.Equal(DialogResult.OK, Click(confirm, "pictureConfirm"));
			Assert.Equal(DialogResult.Cancel, Click(new ControlConfirm(), "labelCancel"));
		}

		private static DialogResult Click(ControlConfirm confirm, string name) {
			// OnClick is protected on Control, so it is reached by reflection. Invoking it in
			// Shown lets ShowDialog start its modal loop before the click ends it.
			MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
			confirm.Shown += (sender, e) => onClick.Invoke(confirm.Controls[name], new object[] { EventArgs.Empty });
			return confirm.ShowDialog();
		}
	}
}
