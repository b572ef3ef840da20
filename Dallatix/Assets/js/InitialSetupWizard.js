/* Loaded into the downloaded initial-setup wizard page (WizardView). */
function wizard_InitialSetupWizardCompleted() { callCS('WizardView_InitialSetupWizardCompleted'); }
