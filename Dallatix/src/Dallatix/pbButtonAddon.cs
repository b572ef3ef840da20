using System;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Forms;
using System.Xml.XPath;

namespace Dallatix
{
    // pictureboxes can only have some properties set at design time, they lack some properties
    // such as Images imgeList, but pbButtonAddon can to make it feel like a native button
    // as this can be considered as a plugin to PictureBoxes, hence " - Addon" to its name

    public class pbButtonAddon
    {

        // declare the type of Images you require
        // set these declared types as a BITWISE property value, use BITWISE operators (have to know the bitwise to use)
        [Flags()]
        public enum ImageType : int
        {
            ActiveImage = 0x1,
            PressedImage = 0x2,
            DisabledImage = 0x4,
            // Names the forms pass: two images (active, pressed) or three (with disabled).
            normal = ActiveImage, pressed = PressedImage, disabled = DisabledImage,
            mouseDown = ActiveImage | PressedImage, InPanel = mouseDown, AddStretchWidth = mouseDown,
            Cancel = mouseDown, LargeButton = mouseDown, BackImage = mouseDown, On = mouseDown,
            ImageList = mouseDown, GroupDown = mouseDown, TextOnly = mouseDown, BitBlt = mouseDown,
            InPanelWithDisabled = ActiveImage | PressedImage | DisabledImage, CenteredStretch = InPanelWithDisabled,
            Save = InPanelWithDisabled, Icon = InPanelWithDisabled, Button = InPanelWithDisabled,
            DrawImgAndBitBlt = InPanelWithDisabled
        }
        // ActiveImage					- is the normal image where only a image visible
        // ActiveImage + PressedImage	- displays ActiveImage and PressedImage
        // ActiveImage + DisabledImage	- displays ActiveImage in normal operation, when disabled displays DisabledImage
        // ActiveImage + DisabledImage + PressedImage	- displays ActiveImage and DiabledImage when disabled operation
        //														ActiveImage and Pressed Image when in normal operation


        // for requirement of DisabledImage to be in order at (ActiveImage index) + 2
        // ex. start images index is ActiveImage.index; PressedImage.index = activeImage.index+1; diableImage = activeImage+2
        private PictureBox __control;
        /// <summary>
        /// Swapping boxes detaches the handlers from the old box before attaching them to the new
        /// one, so each box raises these events into this addon at most once.
        /// </summary>
        private PictureBox _control
        {
            get
            {
                return this.__control;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this.__control != null)
                {
                    this.__control.MouseUp -= new MouseEventHandler(this._mouseUp);
                    this.__control.MouseDown -= new MouseEventHandler(this._mouseDown);
                    this.__control.EnabledChanged -= new EventHandler(this._enabledChanged);
                }
                this.__control = value;
                if (this.__control != null)
                {
                    this.__control.MouseUp += new MouseEventHandler(this._mouseUp);
                    this.__control.MouseDown += new MouseEventHandler(this._mouseDown);
                    this.__control.EnabledChanged += new EventHandler(this._enabledChanged);
                }
            }
        }
        private int _activeImageIndex;
        /// <summary>
        /// One button's images sit next to each other in the list: active at the index, pressed at
        /// index + 1, disabled at index + 2. For example, active at 4 gives pressed 5 and disabled
        /// 6.
        /// </summary>
        private int pressedImageOffset = 1; // offset position of pressed image from activeimage index
        private int disabledImageOffset = 2; // offset position of disabled image from activeimage index
        private ImageList _imageList;
        private pbButtonAddon.ImageType _imagesInUse;
        public ImageList Images
        {
            set
            {
                this._imageList = value;
                // Passes a null event argument, which the handler never reads. The shown image is
                // refreshed from the new list only when DisabledImage is in use.
                this._enabledChanged(this._control, null);
            }
        }
        public pbButtonAddon(PictureBox control, ImageList images, int imageIndex, pbButtonAddon.ImageType images2use)
        {
            CommonFunctions.LogWrite("pbButton", "new", "creating new instance");
            this._control = control;
            this._activeImageIndex = imageIndex;
            this._imagesInUse = images2use;
            this._imageList = images;
            CommonFunctions.LogWrite("pbButton", "new", "changing image");
            // The disabled image is shown at start only when DisabledImage is in use and the box
            // starts disabled. In every other case the active image is shown.
            if ((_imagesInUse & ImageType.DisabledImage) == ImageType.DisabledImage && this._control.Enabled == false)
            {
                this._control.Image = this._imageList.Images[this._activeImageIndex + this.disabledImageOffset];
            }
            else
            {
                this._control.Image = this._imageList.Images[this._activeImageIndex];
            }
            CommonFunctions.LogWrite("pbButton", "new", "instance created");

        }

        // Without a type the button uses all three images: active, pressed and disabled.
        public pbButtonAddon(PictureBox control, ImageList images, int imageIndex)
            : this(control, images, imageIndex, ImageType.ActiveImage | ImageType.PressedImage | ImageType.DisabledImage)
        {
        }

        private void _mouseDown(object sender, MouseEventArgs e)
        {
            // A disabled box with a disabled image keeps that image on press. Otherwise, when
            // PressedImage is in use, the image at active index + 1 is shown.
            if (this._control.Enabled == false & (_imagesInUse & ImageType.DisabledImage) == ImageType.DisabledImage)
            {
                this._control.Image = this._imageList.Images[this._activeImageIndex + this.disabledImageOffset];
                // Invalidate makes the box repaint with the new image straight away.
                this._control.Invalidate();
            }
            else if ((_imagesInUse & ImageType.PressedImage) == ImageType.PressedImage)
            {
                this._control.Image = this._imageList.Images[this._activeImageIndex + this.pressedImageOffset];
                this._control.Invalidate();
            }
        }
        private void _mouseUp(object sender, MouseEventArgs e)
        {

            // Any exception from the image lookup, such as an index past the end of the list, is
            // swallowed so a release never throws out of the handler.
            try
            {
                // A release restores an image only when PressedImage is in use.
                if ((_imagesInUse & ImageType.PressedImage) == ImageType.PressedImage)
                {
                    if (this._control.Enabled == false && (_imagesInUse & ImageType.DisabledImage) == ImageType.DisabledImage)
                    {
                        this._control.Image = this._imageList.Images[this._activeImageIndex + this.disabledImageOffset];
                        this._control.Invalidate();
                    }
                    else
                    {
                        this._control.Image = this._imageList.Images[this._activeImageIndex];
                        this._control.Invalidate();
                    }
                }
            }
            catch (Exception)
            {
                // disabled images are not assigned by programmer
            }
        }
        private void _enabledChanged(object sender, EventArgs e)
        {
            // Without DisabledImage, enabling or disabling the box leaves its image as it is.
            if ((_imagesInUse & ImageType.DisabledImage) == ImageType.DisabledImage)
            {
                if (this._control.Enabled == true)
                {
                    this._control.Image = this._imageList.Images[this._activeImageIndex];
                    this._control.Invalidate();
                }
                else
                {
                    this._control.Image = this._imageList.Images[this._activeImageIndex + this.disabledImageOffset];
                    this._control.Invalidate();
                }
            }
        }
    }
}
