using System.Xml.Serialization;

namespace Norvator.Common.Data
{
    /// <summary>
    /// Serialized form of one dependent output: the dependent valve's UniqueID and the state it
    /// is driven to. Written as a DependentA or DependentB element.
    /// </summary>
    public class DependentOutputState
    {
        [XmlAttribute("Valve")]
        public string Valve { get; set; }

        [XmlAttribute("State")]
        public ValveState State { get; set; }

        public DependentOutputState()
        {
        }

        public DependentOutputState(string valve, ValveState state)
        {
            Valve = valve;
            State = state;
        }
    }
}
