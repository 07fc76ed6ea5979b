using System;

namespace Intuit.Dalvevik.Map.Mediator
{
		/// <summary>
		/// An interface that specifies the method calls for handling
		/// executed commands.
		/// </summary>
		public interface ICommandTarget
		{
				/// <summary>
				/// Determines whether this command target can execute the specified
				/// command.
				/// </summary>
				/// <param name="messageKey">The command key.</param>
				/// <param name="args">The args to consider when determining whether
				/// the command can be executed.</param>
				/// <returns>
				/// <c>True</c> if the command can be executed, otherwise <c>false</c>.
				/// </returns>
				bool CanExecute(string messageKey, EventArgs args);
				
				/// <summary>
				/// Executes the specified command.
				/// </summary>
				/// <param name="messageKey">The command name.</param>
				/// <param name="args">The command args.</param>
				bool Execute(string messageKey, EventArgs args);
		}
}
