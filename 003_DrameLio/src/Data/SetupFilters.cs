/*
 * Keeps a language pair's hard filter and its list of filter penalties, and writes them as a
 * FilterOptions element. Inside that element comes a HardFilter element wrapping the hard filter's
 * FilterPenalty, then one FilterPenalty per penalty. Load relies on that layout to tell the hard
 * filter from the penalties. Clone copies each filter through its own Clone.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// Filters of a language pair: the hard filter, which a hit must pass, and the filter
    /// penalties, whose penalty is taken off the hits they match (element FilterOptions).
    /// </summary>
    public class SetupFilters : ISetupFilters
    {
        private List<ISetupFilterPenalty> _penalties = new List<ISetupFilterPenalty>();

        public SetupFilters()
        {
            // A new set has an empty hard filter and no penalties.
            HardFilter = new SetupFilterPenalty();
        }

        public ISetupFilterPenalty HardFilter { get; set; }

        public int GetPenaltyCount()
        {
            return _penalties.Count;
        }

        public void AddFilterPenalty(ISetupFilterPenalty penalty)
        {
            _penalties.Add(penalty);
        }

        public ISetupFilterPenalty GetFilterPenalty(int index)
        {
            // An index outside 0 to GetPenaltyCount() - 1 makes the List throw
            // ArgumentOutOfRangeException; RemovePenaltyAt needs the same range.
            return _penalties[index];
        }

        public void RemovePenaltyAt(int index)
        {
            _penalties.RemoveAt(index);
        }

        public void ClearPenalties()
        {
            _penalties.Clear();
        }

        /// <summary>
        /// The FilterPenalty inside HardFilter is the hard filter; the others are the penalties.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            // An empty FilterOptions element leaves the current hard filter and penalties as they
            // are.
            if (xmlTextReader.IsEmptyElement)
            {
                return true;
            }
            bool hardFilter = false;
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlTextReader.Name.Equals("HardFilter"))
                    {
                        // The flag marks only the next FilterPenalty as the hard filter; it is
                        // cleared after every FilterPenalty, so those that follow go to the
                        // penalty list.
                        hardFilter = true;
                    }
                    else if (xmlTextReader.Name.Equals("FilterPenalty"))
                    {
                        ISetupFilterPenalty penalty = new SetupFilterPenalty();
                        // The penalty's Load reads on to its own FilterPenalty end tag, so this
                        // loop carries on after it.
                        penalty.Load(xmlTextReader);
                        if (hardFilter)
                        {
                            HardFilter = penalty;
                        }
                        else
                        {
                            // Loaded penalties are appended to any already held; the list is not
                            // cleared first.
                            AddFilterPenalty(penalty);
                        }
                        hardFilter = false;
                    }
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("FilterOptions"))
                {
                    break;
                }
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("FilterOptions");
            xmlTextWriter.WriteStartElement("HardFilter");
            HardFilter.Save(xmlTextWriter);
            xmlTextWriter.WriteEndElement();
            foreach (ISetupFilterPenalty penalty in _penalties)
            {
                penalty.Save(xmlTextWriter);
            }
            xmlTextWriter.WriteEndElement();
            return true;
        }

        public object Clone()
        {
            SetupFilters copy = new SetupFilters();
            copy.HardFilter = (ISetupFilterPenalty)HardFilter.Clone();
            foreach (ISetupFilterPenalty penalty in _penalties)
            {
                copy.AddFilterPenalty((ISetupFilterPenalty)penalty.Clone());
            }
            return copy;
        }
    }
}
