using MonoMac.Foundation;

namespace Dallatix
{
    public partial class MedicalWindowController
    {
        [Outlet]
        MonoMac.AppKit.NSTextField mFilePathTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mOpenScanButton { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mSaveScanButton { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mScanNameTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mChangeScanNameButton { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mDeleteScanButton { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTableView mScanTable { get; set; }

        [Outlet]
        MonoMac.AppKit.NSImageView mScanImageView { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mCustomTypeTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSDatePicker mCustomExpiresDatePicker { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mDoctorTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mExaminerCertificateTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mHeightTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mWeightTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mHairTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mEyesTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mLimitationsTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mCommentsTextField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSDatePicker mExaminationDate { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mMedicalCertificationId { get; set; }

        [Outlet]
        MonoMac.AppKit.NSMatrix mFaaRadioGroup { get; set; }

        [Outlet]
        MonoMac.AppKit.NSMatrix mJaaRadioGroup { get; set; }

        [Outlet]
        MonoMac.AppKit.NSMatrix mCanadaRadioGroup { get; set; }

        [Outlet]
        MonoMac.AppKit.NSMatrix mAustraliaRadioGroup { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTableView mAsociatedEventsTable { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTextField mOtherType { get; set; }

        [Outlet]
        MonoMac.AppKit.NSDatePicker mOtherExpiresDate { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTabView mMedicalTypeTab { get; set; }

        [Outlet]
        MonoMac.AppKit.NSPopUpButton mBasedOnPopUp { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mSaveButton { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mCancelButton { get; set; }

        [Outlet]
        MonoMac.WebKit.WebView mCertificateInfoWebView { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (mFilePathTextField != null) {
                mFilePathTextField.Dispose ();
                mFilePathTextField = null;
            }

            if (mOpenScanButton != null) {
                mOpenScanButton.Dispose ();
                mOpenScanButton = null;
            }

            if (mSaveScanButton != null) {
                mSaveScanButton.Dispose ();
                mSaveScanButton = null;
            }

            if (mScanNameTextField != null) {
                mScanNameTextField.Dispose ();
                mScanNameTextField = null;
            }

            if (mChangeScanNameButton != null) {
                mChangeScanNameButton.Dispose ();
                mChangeScanNameButton = null;
            }

            if (mDeleteScanButton != null) {
                mDeleteScanButton.Dispose ();
                mDeleteScanButton = null;
            }

            if (mScanTable != null) {
                mScanTable.Dispose ();
                mScanTable = null;
            }

            if (mScanImageView != null) {
                mScanImageView.Dispose ();
                mScanImageView = null;
            }

            if (mCustomTypeTextField != null) {
                mCustomTypeTextField.Dispose ();
                mCustomTypeTextField = null;
            }

            if (mCustomExpiresDatePicker != null) {
                mCustomExpiresDatePicker.Dispose ();
                mCustomExpiresDatePicker = null;
            }

            if (mDoctorTextField != null) {
                mDoctorTextField.Dispose ();
                mDoctorTextField = null;
            }

            if (mExaminerCertificateTextField != null) {
                mExaminerCertificateTextField.Dispose ();
                mExaminerCertificateTextField = null;
            }

            if (mHeightTextField != null) {
                mHeightTextField.Dispose ();
                mHeightTextField = null;
            }

            if (mWeightTextField != null) {
                mWeightTextField.Dispose ();
                mWeightTextField = null;
            }

            if (mHairTextField != null) {
                mHairTextField.Dispose ();
                mHairTextField = null;
            }

            if (mEyesTextField != null) {
                mEyesTextField.Dispose ();
                mEyesTextField = null;
            }

            if (mLimitationsTextField != null) {
                mLimitationsTextField.Dispose ();
                mLimitationsTextField = null;
            }

            if (mCommentsTextField != null) {
                mCommentsTextField.Dispose ();
                mCommentsTextField = null;
            }

            if (mExaminationDate != null) {
                mExaminationDate.Dispose ();
                mExaminationDate = null;
            }

            if (mMedicalCertificationId != null) {
                mMedicalCertificationId.Dispose ();
                mMedicalCertificationId = null;
            }

            if (mFaaRadioGroup != null) {
                mFaaRadioGroup.Dispose ();
                mFaaRadioGroup = null;
            }

            if (mJaaRadioGroup != null) {
                mJaaRadioGroup.Dispose ();
                mJaaRadioGroup = null;
            }

            if (mCanadaRadioGroup != null) {
                mCanadaRadioGroup.Dispose ();
                mCanadaRadioGroup = null;
            }

            if (mAustraliaRadioGroup != null) {
                mAustraliaRadioGroup.Dispose ();
                mAustraliaRadioGroup = null;
            }

            if (mAsociatedEventsTable != null) {
                mAsociatedEventsTable.Dispose ();
                mAsociatedEventsTable = null;
            }

            if (mOtherType != null) {
                mOtherType.Dispose ();
                mOtherType = null;
            }

            if (mOtherExpiresDate != null) {
                mOtherExpiresDate.Dispose ();
                mOtherExpiresDate = null;
            }

            if (mMedicalTypeTab != null) {
                mMedicalTypeTab.Dispose ();
                mMedicalTypeTab = null;
            }

            if (mBasedOnPopUp != null) {
                mBasedOnPopUp.Dispose ();
                mBasedOnPopUp = null;
            }

            if (mSaveButton != null) {
                mSaveButton.Dispose ();
                mSaveButton = null;
            }

            if (mCancelButton != null) {
                mCancelButton.Dispose ();
                mCancelButton = null;
            }

            if (mCertificateInfoWebView != null) {
                mCertificateInfoWebView.Dispose ();
                mCertificateInfoWebView = null;
            }
        }
    }
}
