using System;

namespace Garletor.Enterprise.Api.Connection
{
	/// <summary>
	/// Indicates which authentication modes are available for a particular server instance.
	/// </summary>
	[Flags]
	public enum AuthenticationMode
	{
		/// <summary>
		/// Team server authentication.
		/// </summary>
		Team = 0x01,
		/// <summary>
		/// Windows directory service integrated authentication.
		/// </summary>
		Windows = 0x04,
		/// <summary>
		/// Drarovex credentials authentication.
		/// </summary>
		Drarovex = 0x02,
		/// <summary>
		/// The logged-on Windows user, with no user name or password of its own.
		/// </summary>
		Integrated = 0x08,
		/// <summary>
		/// A user that registers itself in a self-registration group of the server.
		/// </summary>
		SelfRegistration = 0x10
	}
}
