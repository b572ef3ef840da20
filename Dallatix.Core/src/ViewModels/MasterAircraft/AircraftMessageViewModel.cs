/*
 * An immutable message entry for an aircraft: a name, its content and whether it is suppressed,
 * all set once in the constructor.
 */
using CommonLibrary;
using Vici.CoolStorage;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    public class AircraftMessageViewModel : IJsonSerializable
    {
        #region Public Không Set

        public string Name { get; }

        public string Content { get; }

        public bool Suppressed { get; }

        #endregion

        public AircraftMessageViewModel(string name, string content, bool suppressed)
        {
            Name = name;
            Content = content;
            Suppressed = suppressed;
        }

        /// <summary>
        /// The values are written under the keys messageName, messageContent and messageSuppressed,
        /// not under the property names.
        /// </summary>
        public string ToJson()
        {
            return new JsonBuilder()
                    .WriteObject(jb => jb
                        .WriteProperty("messageName", Name)
                        .WriteProperty("messageContent", Content)
                        .WriteProperty("messageSuppressed", Suppressed))
                    .ToString();
        }
    }
}
