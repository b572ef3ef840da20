// Pages of the local web-service stand-in: the three wizard pages the program downloads (plain pages with the marks
// WizardHelper checks: "file content starts here"/"ends here", a line that is exactly </head>, a wizardConfiguration
// script line the program replaces), the purchase options (never bought) and the account information page.
// The pages' buttons call the wizard_* functions of the program's own scripts (Assets/js), which the program adds.
namespace DallatixWeb
{
    public static class Pages
    {
        /// <summary>Products on offer; the stand-in sells nothing, so none is ever bought.</summary>
        public const string PurchaseOptions =
            "[{\"productId\":\"DALLATIX_12_MONTHS\",\"title\":\"Dallatix subscription, 12 months\",\"price\":\"USD 59.99\",\"extendMonths\":12,\"purchased\":false}," +
            "{\"productId\":\"DALLATIX_24_MONTHS\",\"title\":\"Dallatix subscription, 24 months\",\"price\":\"USD 99.99\",\"extendMonths\":24,\"purchased\":false}]";

        public const string AccountInfo =
            "<html><head><title>Account information</title></head><body><h3>Account information</h3>" +
            "<p>Your name, address and contact details are kept with your account on the sign-in service.</p></body></html>";

        /// <summary>The wizard page of that file name, with the sign-in service at pBaseUrl; null for another name.</summary>
        public static string Wizard(string pName, string pBaseUrl)
        {
            switch (pName.ToLowerInvariant())
            {
                case "signupsignin.htm":
                    return Page("Sign in", @"<h3>Sign in or sign up</h3>
<p>E-mail <input id='email' type='email'/> Password <input id='password' type='password'/></p>
<p><button onclick=""send('signin')"">Sign in</button> <button onclick=""send('signup')"">Sign up</button> <span id='message'></span></p>
<p><a href='#' onclick='wizard_ShowMigrationGuide()'>Moving from another logbook?</a></p>
<script>
function send(action) {
  var email = document.getElementById('email').value, password = document.getElementById('password').value;
  var request = new XMLHttpRequest();
  request.open('POST', '" + pBaseUrl + @"SignIn.aspx');
  request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
  request.onload = function () {
    var answer = JSON.parse(request.responseText);
    if (answer.result == 'OK') wizard_SignInCompleted(email, password);
    else document.getElementById('message').innerText = answer.message;
  };
  request.send('action=' + action + '&email=' + encodeURIComponent(email) + '&password=' + encodeURIComponent(password));
}
</script>");
                case "subscriptionstatus.htm":
                    return Page("Subscription status", @"<h3>Subscription status</h3>
<p id='status'></p>
<ul id='options'></ul>
<p><button onclick='wizard_SubscriptionStatusContinueDemo()'>Continue demo</button></p>
<script>
var c = wizardConfiguration;
document.getElementById('status').innerText = (c.dallatixUnifiedExpires == '19800101' ? 'Demo account: up to ' + c.freeDemoAccountLogNbLimit + ' flights' : 'Subscription until ' + c.dallatixUnifiedExpires) + ' (' + c.nbFlights + ' flights in your logbook).';
(c.purchaseOptions || []).forEach(function (o) {
  var item = document.createElement('li');
  item.innerHTML = o.title + ', ' + o.price + ' <button onclick=""wizard_SubscriptionStatusPurchase()"">Buy</button>';
  document.getElementById('options').appendChild(item);
});
</script>");
                case "initialsetup.htm":
                    return Page("Initial setup", @"<h3>Your new logbook</h3>
<p>Your logbook is ready to be made.</p>
<p><button onclick='wizard_InitialSetupWizardCompleted()'>Continue</button></p>");
                default:
                    return null;
            }
        }

        static string Page(string pTitle, string pBody)
        {
            return "<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\"/>\n<title>" + pTitle + "</title>\n" +
                "<script>var wizardConfiguration = {};</script>\n</head>\n<body>\n<!-- file content starts here -->\n" +
                pBody + "\n<!-- file content ends here -->\n</body>\n</html>\n";
        }
    }
}
