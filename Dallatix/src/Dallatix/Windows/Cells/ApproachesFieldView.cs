using Dallatix.Core;
using Dallatix.Core.DataModels;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents the approaches line under the approach number fields: the flight's instrument and
    /// visual approach counts and the button that opens the approaches (?ACTION=TEXTFIELDAPPROACHES).
    /// </summary>
    internal class ApproachesFieldView : InputCell
    {
        private Flight mFlight;

        public ApproachesFieldView(BaseWebForm pBaseWebForm, int pTag, Flight pFlight)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mFlight = pFlight;
        }

        public override void RenderCell(string pRenderSection)
        {
            var approachNumbers = new ApproachNumberCalculator(mFlight);
            var cellBody = AssetHelper.ApproachesFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());

            /*args: tag, instrument approaches, visual approaches, cellBody, renderSection*/
            mBaseWebForm.CallJS("approachesField_InitControl", new object[] { mTag, approachNumbers.NUMINSTRUMENTAPPROACHES,
                approachNumbers.NUMVISUALAPPROACHES, cellBody, pRenderSection }, false);
        }
    }
}
