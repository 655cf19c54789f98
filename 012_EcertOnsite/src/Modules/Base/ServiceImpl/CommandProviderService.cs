using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.Modules.Base.ServiceImpl {
	/// <summary>
	/// This class provides all commands
	/// </summary>
	public class CommandProviderService : ICommandProviderService {

		#region Variables
		/// <summary>
		/// Keyed by command name, which is unique: Add throws on a duplicate name rather than
		/// replacing the registered command.
		/// </summary>
		Dictionary<string, Command> m_commands = new Dictionary<string,Command>();
		#endregion

		#region Events
		public event CancelEventHandler BeforeExecute;
		public event EventHandler<ExecuteEventArgs> AfterExecute;
		#endregion

		#region Constructor
		public CommandProviderService() {
			// The runtime service must already be registered when this service is constructed, or
			// this line fails.
			ServiceManager.Current.GetService<IRuntimeService>().ActiveDocumentChanged +=	new EventHandler(ActiveDocumentChanged);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Adds a command to the managed commands
		/// </summary>
		/// <param name="cmd">The command to add</param>
		public void Add(Command cmd) {
			if (m_commands.ContainsKey(cmd.Name)) {
				throw new ArgumentException("Command with name " + cmd.Name + " is already registered!");
			}
			m_commands.Add(cmd.Name, cmd);
		}

		/// <summary>
		/// Executes the given command using the provided arguments. If the arguments are null and the command
		/// requires an argument, the argument will be created
		/// </summary>
		/// <param name="name">The name of the command</param>
		/// <param name="args">The arguments for the command</param>
		/// <returns>An instance derived of Command</returns>
		/// <exception cref="KeyNotFoundException">When the command with name is not registered</exception>
		/// <exception cref="ArgumentException">When arguments are wrong</exception>
		public CommandResult Execute(string name, CommandArgument args) {
			if (!m_commands.ContainsKey(name)) {
				throw new KeyNotFoundException("Command with name " + name + " was not found!");
			}

			Command cmd = m_commands[name];
			// When the command declares an argument type and the caller passed none, a default
			// instance is created with that type's public parameterless constructor.
			if (cmd.ArgumentType != null && args == null) {
				// Create argument instance
				args = (CommandArgument)cmd.ArgumentType.Assembly.CreateInstance(cmd.ArgumentType.FullName);
			}

			// Checked after the default argument is created, so a caller-supplied argument of the
			// wrong type is rejected while a null argument for a command with no argument type
			// passes through.
			if (cmd.ArgumentType != null && !cmd.ArgumentType.IsAssignableFrom(args.GetType())) {
				throw new Exception("Argument type is not compatible!");
			}

			// Create result instance
			CommandResult result = null;
			if (cmd.ResultType != null) {
				// The result is created before the command runs so that cancellation and failures
				// have an object to record into.
				result = (CommandResult)cmd.ResultType.Assembly.CreateInstance(cmd.ResultType.FullName);
			}

			// Raise before events
			if (BeforeExecute != null) {
				CancelEventArgs ev = new CancelEventArgs();
				// The command itself is the sender, so handlers can decide per command whether to
				// cancel.
				BeforeExecute(cmd, ev);
				if (ev.Cancel) {
					if (result != null) {
						result.Canceled = true;
					}
					// On cancel this returns null when the command declares no result type, and
					// AfterExecute is not raised.
					return result;
				}
			}

			// Execute command
			try {
				// The command's own return value replaces the pre-created result, so a command
				// that returns null yields null.
				result = cmd.Execute(args);
			}
			catch (Exception ex) {
				if (result != null) {
					result.Exception = ex;
					result.Success = false;
				}
				else {
					// Without a result object the exception is rethrown to the caller and
					// AfterExecute is skipped; with one it is swallowed and the caller must check
					// Success.
					throw ex;
				}
			}

			// Raise after events
			if (AfterExecute != null) {
				AfterExecute(cmd, new ExecuteEventArgs(result));
			}

			return result;
		}
		#endregion

		#region Contextual commands
		private void ActiveDocumentChanged(object sender, EventArgs e) {
			RefreshContextualCommands();
		}

		/// <summary>
		/// Refreshes the state of the contextual commands
		/// </summary>
		public void RefreshContextualCommands() {
			System.Windows.Forms.Form form = ServiceManager.Current.GetService<IRuntimeService>().ActiveDocument;
			foreach (Command cmd in m_commands.Values) {
				// Only contextual commands are touched; with no active document, or one that is
				// not a command target, every contextual command becomes unavailable.
				if (cmd is ContextualCommand) {
					((ContextualCommand)cmd).Available = (form != null) && (form is IContextualCommandTarget) &&
						((IContextualCommandTarget)form).AcceptsContext(((ContextualCommand)cmd).Context);
				}
			}
		}
		#endregion
	}
}
