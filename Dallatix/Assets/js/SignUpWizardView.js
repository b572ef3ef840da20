/* Loaded into the downloaded sign-in / sign-up wizard page (WizardView): what the page reports goes to WizardView. */
function wizard_SignInCompleted(email, password) { callCS('WizardView_SignInCompleted', [email, password]); }
function wizard_SaveApplicationSettings(email, password) { callCS('WizardView_SaveApplicationSettings', [email, password]); }
// configurationMembers: the wizard configuration as JSON members without braces.
function wizard_StartInitialSetupWizard(configurationMembers) { callCS('WizardView_StartInitialSetupWizard', [configurationMembers]); }
function wizard_ShowMigrationGuide() { callCS('WizardView_ShowMigrationGuide'); }
