using System;
using System.Web;

namespace CalraNix.PlayerPal
{
	/// <summary>
	/// Tells BasePage.IsPageRefresh whether a post repeats an earlier one: each page carries the
	/// next refresh ticket, and BasePage counts the tickets it has handed out in the session, so a
	/// posted ticket that is not newer than that count comes from a page posted before.
	/// </summary>
	public class RefreshModule : IHttpModule
	{
		public void Init(HttpApplication application)
		{
			application.AcquireRequestState += new EventHandler(application_AcquireRequestState);
		}

		public void Dispose()
		{
		}

		private void application_AcquireRequestState(object sender, EventArgs e)
		{
			HttpContext context = ((HttpApplication)sender).Context;
			string ticket = context.Request.Form["__CURRENTREFRESHTICKET"];
			if (ticket == null || context.Session == null || context.Session[BasePage.RefreshTicketCounter] == null)
				return;
			context.Items["IsPageRefresh"] = Convert.ToInt32(ticket) <= Convert.ToInt32(context.Session[BasePage.RefreshTicketCounter]);
		}
	}
}
