/*
 * Static guards that throw unless a connection state, cursor state or index number allows the next
 * operation; each returns quietly only in the allowed case.
 */
using System;

namespace Sage.Data.Pervasive.Transactional {

	internal sealed class Validations {

		/// <summary>
		/// The private constructor prevents instances from being created.
		/// </summary>
		private Validations() {

			// static members only

		}

		public static void ClosedConnectState(ConnectState state) {

			switch (state) {

				case ConnectState.Closed:

					return;

				case ConnectState.Open:

					throw new InvalidOperationException("Operation is not valid when connection state is open.");

				// A state other than Open or Closed is reported as a bad argument rather than as a
				// wrong state.
				default:

					throw new ArgumentException("ConnectState is not valid.", "state");

			}

		}

		public static void OpenConnectState(ConnectState state) {

			switch (state) {

				case ConnectState.Open:

					return;

				case ConnectState.Closed:

					throw new InvalidOperationException("Operation is not valid when connection state is closed.");

				default:

					throw new ArgumentException("ConnectState is not valid.", "state");

			}

		}

		public static void OpenCursorState(CursorState state) {

			switch (state) {

				case CursorState.Open:

					return;

				case CursorState.Closed:

					throw new InvalidOperationException("Operation is not valid when cursor state is closed.");

				// Broken has its own message, so a cursor broken by DatabaseManager.Close can be
				// told from one closed normally.
				case CursorState.Broken:

					throw new InvalidOperationException("Operation is not valid when cursor state is broken.");

				default:

					throw new ArgumentException("CursorState is not valid.", "state");

			}

		}

		public static void NoKeyNotAllowed(int indexNum) {

			// Only -1 is rejected; any other number passes, whether or not such an index exists.
			if (indexNum == -1) {

				throw new InvalidOperationException("Operation is not valid with NoKey index.");

			}

		}

	}

}
