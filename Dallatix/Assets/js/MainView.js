/* Loaded into the subscription-status wizard page shown inside My Account: "continue" goes back to the logbook of
   the hosting main page. */
function wizard_SubscriptionStatusContinueDemo() { window.parent.LoadView('FlightsView'); }
