using System;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// A named filter: its conditions, joined by each condition's AndOr, and the penalty of the
    /// hits it matches (element FilterPenalty with a Condition element per condition).
    /// </summary>
    public class SetupFilterPenalty : ISetupFilterPenalty
    {
        private SetupFilterConditions _conditions = new SetupFilterConditions();

        public SetupFilterPenalty()
        {
            Reset();
        }

        public string Name { get; set; }

        public int Penalty { get; set; }

        /// <summary>
        /// When set, the conditions are joined one after another as written, ((a op b) op c);
        /// otherwise AND binds before OR.
        /// </summary>
        public bool UseParentheses { get; set; }

        public SetupFilterConditions Conditions
        {
            get { return _conditions; }
        }

        public void Reset()
        {
            Name = string.Empty;
            Penalty = 0;
            UseParentheses = false;
            _conditions.Clear();
        }

        /// <summary>
        /// Conditions are inserted rather than added, so that the joins read from the file stay
        /// as they were saved.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            Name = xmlTextReader.GetAttribute("name");
            Penalty = Convert.ToInt32(xmlTextReader.GetAttribute("penalty"));
            UseParentheses = xmlTextReader.GetAttribute("useParentheses") == "1";
            if (xmlTextReader.IsEmptyElement)
            {
                return true;
            }
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("Condition"))
                {
                    ISetupFilterCondition condition = new SetupFilterCondition();
                    condition.Load(xmlTextReader);
                    _conditions.Insert(_conditions.Count, condition);
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("FilterPenalty"))
                {
                    break;
                }
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("FilterPenalty");
            xmlTextWriter.WriteAttributeString("name", Name);
            xmlTextWriter.WriteAttributeString("penalty", Penalty.ToString());
            xmlTextWriter.WriteAttributeString("useParentheses", UseParentheses ? "1" : "0");
            foreach (ISetupFilterCondition condition in _conditions)
            {
                condition.Save(xmlTextWriter);
            }
            xmlTextWriter.WriteEndElement();
            return true;
        }

        public object Clone()
        {
            SetupFilterPenalty copy = new SetupFilterPenalty();
            copy.Name = Name;
            copy.Penalty = Penalty;
            copy.UseParentheses = UseParentheses;
            foreach (ISetupFilterCondition condition in _conditions)
            {
                copy.Conditions.Insert(copy.Conditions.Count, (ISetupFilterCondition)condition.Clone());
            }
            return copy;
        }
    }
}
