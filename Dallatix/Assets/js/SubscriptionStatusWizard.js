/* Loaded into the downloaded subscription-status wizard page when WizardView shows it at start. */
function wizard_SubscriptionStatusContinueDemo() { callCS('WizardView_SubscriptionStatusContinueDemo'); }
function wizard_SubscriptionStatusPurchase() { callCS('WizardView_SubscriptionStatusPurchase'); }
function wizard_PurchaseCompleted() { callCS('WizardView_PurchaseCompleted'); }
function wizard_PasswordChanged() { callCS('WizardView_PasswordChanged'); }
function wizard_AccountDeleted() { callCS('WizardView_AccountDeleted'); }
function wizard_DeleteLocalData() { callCS('WizardView_DeleteLocalData'); }
