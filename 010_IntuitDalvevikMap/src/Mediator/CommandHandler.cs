/*
 * Handler shaped like EventHandler but returning an object, subscribed through ICommandMediator.
 */
using System;

namespace Intuit.Dalvevik.Map.Mediator
{
		public delegate object CommandHandler(object sender, EventArgs args);
}
