using System;
using Vici.CoolStorage;
using Xfinium.Pdf;
using Vici.Core;
using ReportEngine;
using Newtonsoft.Json;
using Dallatix.Core.DataModels.Auxiliary;

namespace Dallatix.Core.DataModels
{
    public partial class Setting : CSObject<Setting, Int32>, IActionLoggable
    {
        /// <summary>
        ///레코드에서 형식 정보를 다시 읽어서 캐시에 반영하고 등록된 설정으로 설비 비행 기록 캐시를 재설정
        /// </summary>
        public static void RecreateLogConfiguration()
        {
            // Configuration elements are reinitialized first, so the log configuration read next
            // reflects the changed Setting records.
            InitConfigurationElements();

            var logConfig = GetLogConfiguration();
            // The field cache is cleared before rebuilding, so definitions from the previous
            // settings are not kept alongside the new ones.
            FlightFieldConfiguration.ClearFieldConfiguration();
            FlightFieldConfiguration.CreateByLogConfigurationList(logConfig);
            // Setting 레코드가 갱신되었으므로 설비 비행기록에 사용하는 설정 캐시도 초기화
            LogbookConfiguration.ResetMemoization();
        }

        /// <summary>
        /// The log configuration as the stored field configuration records hold it (without the
        /// auto-calculated fields), in their order.
        /// </summary>
        private static System.Collections.Generic.List<LogFieldConfiguration> GetLogConfiguration()
        {
            return Flight.GetLogFields(null, false);
        }
    }
}
