/* Loaded into the subscription-status wizard page when My Account shows it in its frame: the page's reports go to
   MyAccountView (main.js hands calls made in a frame to the hosting page). */
function wizard_SubscriptionStatusPurchase() { callCS('MyAccountView_SubscriptionStatusPurchase'); }
function wizard_PurchaseCompleted() { callCS('MyAccountView_PurchaseCompleted'); }
function wizard_PasswordChanged() { callCS('MyAccountView_PasswordChanged'); }
function wizard_AccountDeleted() { callCS('MyAccountView_AccountDeleted'); }
function wizard_DeleteLocalData() { callCS('MyAccountView_DeleteLocalData'); }
