/*
 * Collects one file and a description and passes both to a receiver. The file comes from a
 * standard open dialog and is previewed as itself when it is an image, or as a generic icon
 * otherwise. The description is held as the page reports each change. OK with a file and a set
 * receiver closes the modal and only then calls the receiver, while Cancel and Close just close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Dallatix.Core;
using Dallatix.Core.Ralrevia;
using Dallatix.Helpers;

namespace Dallatix
{
    public class DocumentUploadView : BaseWebView
    {
        private string mDescription;
        private string mFileName;

        private IDocumentUploadedReceiver mDocumentUploadedReceiver;

        public override string Url
        {
            get { return AssetHelper.DocumentUploadViewUrl; }
        }

        public override string Path
        {
            get { return AssetHelper.DocumentUploadViewPath; }
        }

        public string Description
        {
            set { mDescription = value; }
        }

        public string FileName
        {
            set { mFileName = value; }
        }

        public IDocumentUploadedReceiver DocumentUploadedReceiver
        {
            set { mDocumentUploadedReceiver = value; }
        }

        public DocumentUploadView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
            // Both fields start empty so the empty-string checks work before the setters are used.
            mDescription = string.Empty;
            mFileName = string.Empty;
        }

        public void DocumentUploadView_Loaded()
        {
            InitDocumentPreview();
            InitDescription();
        }

        private void InitDocumentPreview()
        {
            // With no file chosen the preview is left untouched.
            if (mFileName != string.Empty)
            {
                // Do NOT display image for PDF and DOCX files
                string thumbnailFile;
                if (UserFileHelper.IsImageFile(mFileName))
                {
                    thumbnailFile = mFileName;
                }
                else
                {
                    // Display generic file type icon instead of image
                    thumbnailFile = RalreviaHelper.Images.NO_THUMBNAIL_128;
                }
                CallJS("documentUploadView_InitDocumentPreview", new object[] { thumbnailFile.ToFileUrl() }, false);
            }
        }

        private void InitDescription()
        {
            CallJS("descriptionUploadView_InitDescription", new object[] { mDescription }, false);
        }

        #region ViewController

        public void DocumentUploadView_TextChanged()
        {
            // The description is trimmed and held until OK.
            mDescription = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
        }

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count != 0)
            {
                string action = pActionType["ACTION"];
                switch (action)
                {
                    case "SELECTDOCUMENT":
                        {
                            SelectDocumentClicked();
                            break;
                        }
                    case "OK":
                        {
                            // Without a file the user is told and the view stays open.
                            if (mFileName != string.Empty)
                            {
                                if (mDocumentUploadedReceiver != null)
                                {
                                    // The modal is closed before the receiver runs, so whatever
                                    // the receiver does follows the close.
                                    CloseModal(true);
                                    mDocumentUploadedReceiver.DocumentUploaded(mFileName, mDescription);
                                    break;
                                }
                            }
                            else
                            {
                                ShowMessage("Dallatix", "Document / file is missing");
                            }
                            break;
                        }
                    case "CANCEL":
                        {
                            // Cancel goes through the same close path the page's close action
                            // uses.
                            DocumentUploadView_Close();
                            break;
                        }
                }
            }
        }

        private void SelectDocumentClicked()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The filter lists images, PDF and Word files first, with an all-files entry last, so
            // selection is not limited to those types.
            openFileDialog.Filter = "JPG Files (*.jpg)|*.jpg|PNG Files (*.png)|*.png|JPEG Files (*.jpeg)|*.jpeg|GIF Files (*.gif)|*.gif|PDF Files (*.pdf)|*.pdf|Word Files (*.docx)|*.docx|All files (*.*)|*.*";
            // A cancelled dialog keeps any earlier choice, and the preview is redrawn either way.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                mFileName = openFileDialog.FileName;
            }

            InitDocumentPreview();
        }

        public void DocumentUploadView_Close()
        {
            CloseModal(true);
        }

        #endregion
    }
}
