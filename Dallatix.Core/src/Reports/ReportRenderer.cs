/*
 * Base for report renderers, sharing a named set of query results and an output format variant.
 */
using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public abstract class ReportRenderer
    {


        protected Dictionary<string, CSGenericRecordList> mDataSet = null;
        protected RenderFormatVariant mRenderFormat;

    }
}
