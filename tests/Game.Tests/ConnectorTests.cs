/*
 * Each test starts a local HTTP server, either the game's GameServer or the Canned listener below,
 * and points Connector at it through the GAME_SERVER_URL environment variable before a fresh
 * Engine is built. It then fires one request, lets game time run with Host.Wait so the connector's
 * coroutine completes, and checks what reached the two callbacks. Result only collects callback
 * arguments, so "no answer and exactly one error" is read straight from its two lists. Dispose
 * clears the variable after each test, so a later test in the serial "Engine" collection never
 * reaches this test's port.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Garvevik;
using UnityEngine;
using Xunit;

// Garvevik.Connector's sorting of server answers into the response and error callbacks.
[Collection("Engine")]
public class ConnectorTests : IDisposable
{
	public void Dispose() { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); }

	/// <summary>
	/// The message expected for an HTTP error status and for a body that is not a JSON object; the
	/// timeout test expects a different one.
	/// </summary>
	const string Generic = "インターネットに\n接続できませんでした。\n\nエラーが発生しました。";

	// What the callbacks received.
	class Result
	{
		public List<IDictionary> answers = new List<IDictionary>();
		public List<GarvevikWWWERROR> errors = new List<GarvevikWWWERROR>();
		public void Answer(IDictionary d) { answers.Add(d); }
		public void Error(GarvevikWWWERROR e) { errors.Add(e); }
	}

	/// <summary>
	/// The URL is set before the engine starts and the Connector is added, so it is in place when
	/// the connector is created; the API name becomes the first path segment, as in
	/// "/garvevik040/tool/signup".
	/// </summary>
	static Connector StartConnector(int port)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		new Engine();
		Connector conn = new GameObject("Connector").AddComponent<Connector>();
		conn.SetServerAPIName("garvevik040");
		conn.SetResourceVersion("1");
		return conn;
	}

	[Fact]
	public void SuccessAndMessageAnswersOfTheServer()
	{
		// Port 0 leaves the choice of port to the server, which is read back through server.Port;
		// the log callback locks because it may run on the server's threads.
		using var server = new GameServer(0, null);
		var paths = new List<string>();
		server.Log = line => { lock (paths) paths.Add(line); };
		server.Start();
		Connector conn = StartConnector(server.Port);

		var signUp = new Result();
		conn.SignUp(signUp.Answer, signUp.Error);
		var read = new Result();
		// A relation-data read with a wrong password, which the server answers with a "message"
		// field instead of data.
		conn.GetRelationData("000000000", "wrong", read.Answer, read.Error);
		// Both requests are in flight together; half a second of game time lets both callbacks
		// fire before the checks.
		Host.Wait(0.5f);

		Assert.Empty(signUp.errors);
		Assert.Matches("^[0-9]{9}$", (string)Assert.Single(signUp.answers)["usrId"]);
		Assert.Contains("request: /garvevik040/tool/signup", paths);

		Assert.Empty(read.answers);   // an answer with "message" is an error, with the server's text
		GarvevikWWWERROR err = Assert.Single(read.errors);
		Assert.Equal("引き継ぎコードまたはパスワードが\n正しくありません。", err.message);
		Assert.False(err.show_alert);
		Assert.Equal("", err.url);
	}

	[Fact]
	public void HttpErrorStatusGivesTheGenericError()
	{
		using var server = new GameServer(0, null);
		server.Start();
		Connector conn = StartConnector(server.Port);
		var r = new Result();
		conn.StartCoroutine(conn.request(Connector.GetApiURL("no/such"), conn.GetCommonForm(), r.Answer, r.Error));   // 404 with a JSON "message"
		Host.Wait(0.5f);
		Assert.Empty(r.answers);
		Assert.Equal(Generic, Assert.Single(r.errors).message);
	}

	// A loopback server that answers every request with the given body, or never when body is null.
	sealed class Canned : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly int Port;
		public Canned(string body)
		{
			// A free port is found by binding a TcpListener to port 0, reading its endpoint and
			// stopping it, then handing that port to the HttpListener.
			var t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			Port = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			// The accept loop runs on a background thread so it cannot keep the test process
			// alive; closing the listener in Dispose makes GetContext throw, and the empty catch
			// ends the loop.
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext ctx = listener.GetContext();
						// With no body the request is accepted but never answered, so the
						// connector waits until its own timeout.
						if (body == null) continue;
						byte[] b = Encoding.UTF8.GetBytes(body);
						ctx.Response.OutputStream.Write(b, 0, b.Length);
						ctx.Response.Close();
					}
				}
				catch { }
			}) { IsBackground = true }.Start();
		}
		public void Dispose() { listener.Close(); }
	}

	/// <summary>
	/// An HTML page, a JSON array and an empty body: none of them is a JSON object, and each must
	/// give exactly one generic error and no answer.
	/// </summary>
	[Theory]
	[InlineData("<html>maintenance</html>")]
	[InlineData("[1, 2]")]
	[InlineData("")]
	public void AnswerThatIsNotAJsonObjectGivesOneGenericError(string body)
	{
		using var canned = new Canned(body);
		Connector conn = StartConnector(canned.Port);
		var r = new Result();
		conn.StatusCheck(r.Answer, r.Error);
		Host.Wait(0.5f);
		Assert.Empty(r.answers);
		Assert.Equal(Generic, Assert.Single(r.errors).message);
	}

	[Fact]
	public void NoAnswerWithinTenSecondsGivesTheTimeoutError()
	{
		using var canned = new Canned(null);
		Connector conn = StartConnector(canned.Port);
		var r = new Result();
		conn.StatusCheck(r.Answer, r.Error);
		// Eleven seconds of game time, one more than the ten-second limit this test checks, so the
		// timeout must already have fired.
		Host.Wait(11f);
		Assert.Empty(r.answers);
		Assert.Equal("インターネットに\n接続できませんでした。\n\nタイムアウトエラーです。", Assert.Single(r.errors).message);
	}
}
