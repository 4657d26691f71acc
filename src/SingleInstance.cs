using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Pilot.PilotPDF
{
	/// <summary>
	/// Обеспечивает запуск только одного экземпляра приложения.
	/// Создает mutex и хранит его в течение жизни объекта. Так же обрабатывает сообщения от
	/// других экземпляров приложения.
	/// </summary>
	internal class SingleInstance : IDisposable
	{
		/// <summary>
		/// The Local\ prefix limits single-instance detection to the current user session.
		/// </summary>
		private const string MUTEX_NAME = @"Local\Welletec.Pilot.PilotPDF.SingleInstance";
		private const string PIPE_NAME = "Welletec.Pilot.PilotPDF.OpenFile";
		private const int CONNECT_TIMEOUT = 3000;
		private const int RETRY_DELAY = 500;

		private readonly Mutex _mutex;
		private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

		public SingleInstance()
		{
			bool created;
			// Ownership stays with the first copy until Dispose; IsFirst is false for a later
			// launch.
			_mutex = new Mutex(true, MUTEX_NAME, out created);
			IsFirst = created;
		}

		/// <summary>
		/// true - если текущий экземпляр первый.
		/// </summary>
		public bool IsFirst { get; }

		/// <summary>
		/// Событие поступает в результате вызова <see cref="TrySend"/> в другом
		/// экземпляре приложения.
		/// </summary>
		public event EventHandler<string> OpenRequested;

		/// <summary>
		/// Ждет сообщений от других экземпляров приложения. 
		/// Должен вызываться как только IsFirst вернет true.
		/// </summary>
		public void Listen()
		{
			Task.Factory.StartNew(ListenLoop, _cancellation.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
		}

		/// <summary>
		/// Sends the message to the first copy; returns false if no listener connects within 3
		/// seconds or writing fails.
		/// </summary>
		public static bool TrySend(string message)
		{
			try
			{
				using (var pipe = new NamedPipeClientStream(".", PIPE_NAME, PipeDirection.Out))
				{
					pipe.Connect(CONNECT_TIMEOUT);
					using (var writer = new StreamWriter(pipe))
					{
						writer.Write(message ?? String.Empty);
						writer.Flush();
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Dispose()
		{
			_cancellation.Cancel();
			_cancellation.Dispose();
			_mutex.Dispose();
		}

		private void ListenLoop()
		{
			// Handles one client per pipe instance; the whole message is read until the client
			// closes its end.
			while (!_cancellation.IsCancellationRequested)
			{
				try
				{
					using (var pipe = new NamedPipeServerStream(PIPE_NAME, PipeDirection.In))
					{
						pipe.WaitForConnection();
						using (var reader = new StreamReader(pipe))
						{
							string data = reader.ReadToEnd();
							// Raised on the listener's background thread, so handlers must marshal
							// to the UI thread themselves.
							OpenRequested?.Invoke(this, data);
						}
					}
				}
				catch (Exception ex)
				{
					App.Logger.Error("Open item from another instance of pilotpdf error", ex);
					// The pause keeps a persistent pipe error from becoming a tight loop.
					Thread.Sleep(RETRY_DELAY);
				}
			}
		}
	}
}
