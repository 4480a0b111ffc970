using System;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.x;
using jabber.connection;
using jabber.connection.sasl;

namespace jabber.clientserver
{
	/// <summary>
	/// Delegate for the OOB handler.
	/// </summary>
	/// <param name="sender">ClientServerStream that received the event.</param>
	/// <param name="oob">The query element.</param>
	/// <param name="parentIQ">IQ that contained the query element.</param>
	public delegate void OOBHandler(object sender, OOB oob, IQ parentIQ);
	/// <summary>
	/// Delegate for the Roster handler.
	/// </summary>
	/// <param name="sender">ClientServerStream that received the event.</param>
	/// <param name="roster">The query element.</param>
	/// <param name="parentIQ">IQ that contained the query element.</param>
	public delegate void RosterHandler(object sender, Roster roster, IQ parentIQ);
	/// <summary>
	/// Delegate for the Privacy handler.
	/// </summary>
	/// <param name="sender">ClientServerStream that received the event.</param>
	/// <param name="privacy">The query element.</param>
	/// <param name="parentIQ">IQ that contained the query element.</param>
	public delegate void PrivacyHandler(object sender, Privacy privacy, IQ parentIQ);
	/// <summary>
	/// An IQ packet was received.
	/// </summary>
	/// <param name="sender">ClientServerStream that received the event.</param>
	/// <param name="iq">The unknown IQ.</param>
	public delegate void IQHandler(object sender, IQ iq);
	/// <summary>
	/// A message was received.
	/// </summary>
	/// <param name="sender">ClientServerStream that received the event.</param>
	/// <param name="msg">The message.</param>
	public delegate void MessageHandler(object sender, Message msg);
	/// <summary>
	/// A presence was received.
	/// </summary>
	/// <param name="sender">ClientServerStream that received the event.</param>
	/// <param name="pres">The presence.</param>
	public delegate void PresenceHandler(object sender, Presence pres);
	/// <summary>
	/// An agents element was received.
	/// </summary>
	/// <param name="sender">ClientServerStream that received the event.</param>
	/// <param name="agents">The query element.</param>
	/// <param name="parentIQ">IQ that contained the query element.</param>
	public delegate void AgentsHandler(object sender, AgentsQuery agents, IQ parentIQ);
	/// <summary>
	/// A disco#info query was received.
	/// </summary>
	/// <param name="sender">ClientStream that received the event.</param>
	/// <param name="discoInfo">The query element.</param>
	/// <param name="parentIQ">IQ that contained the query element.</param>
	public delegate void DiscoInfoHandler(object sender, DiscoInfo discoInfo, IQ parentIQ);
	/// <summary>
	/// A disco#items query was received.
	/// </summary>
	/// <param name="sender">ClientStream that received the event.</param>
	/// <param name="discoItems">The query element.</param>
	/// <param name="parentIQ">IQ that contained the query element.</param>
	public delegate void DiscoItemsHandler(object sender, DiscoItems discoItems, IQ parentIQ);
	/// <summary>
	/// A command element was received.
	/// </summary>
	/// <param name="sender">jabber.clientserver.ClientStream that received the event.</param>
	/// <param name="command">The command element.</param>
	/// <param name="parentIQ">IQ that contained the command element.</param>
	public delegate void CommandHandler(object sender, Command command, IQ parentIQ);
}

namespace jabber.connection.sasl
{
	/// <summary>
	/// Passes required <see cref="SASLStream"/> and <see cref="ServerSASLProcessor"/>
	/// to creator.
	/// </summary>
	public delegate void ServerSASLProcessorHandler(object sender, ServerSASLProcessor proc);
}
