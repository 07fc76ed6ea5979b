/*
 * Routes commands by an object key. Publish returns a result object directly, while AsyncPublish
 * delivers it through an AsyncCommandResult callback.
 */
using System;

namespace Intuit.Dalvevik.Map.Mediator
{
		public interface ICommandMediator
		{
				void Subscribe(object messageKey, CommandHandler eventHandler);
				void Unsubscribe(object messageKey, CommandHandler eventHandler);
				object Publish(object messageKey, object sender, EventArgs args);
				void AsyncPublish(object messageKey, object sender, EventArgs args, AsyncCommandResult publishResults);
		}
}
