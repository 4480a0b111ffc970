namespace jabber.protocol.iq
{
	/// <summary>
	/// An action to take on a command.
	/// </summary>
	public enum CommandAction
	{
		/// <summary>
		/// execute next step.
		/// </summary>
		execute,
		/// <summary>
		/// cancel flow.
		/// </summary>
		cancel,
		/// <summary>
		/// request previous step.
		/// </summary>
		prev,
		/// <summary>
		/// request next step.
		/// </summary>
		next,
		/// <summary>
		/// complete flow.
		/// </summary>
		complete
	};

	/// <summary>
	/// a status of command.
	/// </summary>
	public enum CommandStatus 
	{
		/// <summary>
		/// command is currently executing a step.
		/// </summary>
		executing,
		/// <summary>
		/// command has completed all steps.
		/// </summary>
		completed,
		/// <summary>
		/// command has been canceled.
		/// </summary>
		canceled
	};
}
