/*
 * Serializable named preset holding software guids and a chosen sort order. OrderSoftware resolves
 * the guids through a Deck, sorts the software objects by the current order and stores their
 * JmGuids back in sorted order. SetToNextSoftwareOrder cycles the order so the next OrderSoftware
 * call uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Code.Game.Character.Equipment.Software
{
    [Serializable]
    public class SoftwarePreset
    {
        public string Name = string.Empty;
        public List<string> SoftwareGuids = new List<string>();
        public SoftwareOrder SoftwareOrder = SoftwareOrder.Alphabetical;

        public void SetToNextSoftwareOrder()
        {
            var maxValue = Enum.GetValues(typeof(SoftwareOrder)).Cast<int>().Max();
            var softwareOrderValue = (int)SoftwareOrder;
            // Steps to the next integer value and wraps to 0 once past the highest defined value;
            // e.g. the top value goes back to 0.
            SoftwareOrder = softwareOrderValue + 1 > maxValue ? 0 : (SoftwareOrder)(softwareOrderValue + 1);
        }

        public void OrderSoftware(Deck deck)
        {
            // Replaces the list rather than sorting it in place.
            SoftwareGuids = OrderSoftwareNames(SoftwareGuids, SoftwareOrder, deck);
        }

        public static List<string> OrderSoftwareNames(List<string> softwareNames, SoftwareOrder softwareOrder, Deck deck)
        {
            return OrderSoftwareList(deck.GetSoftwareForPresetList(softwareNames), softwareOrder, deck).Select(i => i.JmGuid).ToList();
        }

        public static List<BaseSoftware> OrderSoftwareList(List<BaseSoftware> softwareList, SoftwareOrder softwareOrder, Deck deck)
        {
            // Each case sorts by a primary key and breaks ties with the remaining keys. OrderBy is
            // stable, so fully equal items keep their input order. An order not listed here
            // returns the list unchanged.
            switch (softwareOrder)
            {
                case SoftwareOrder.Alphabetical:
                    softwareList = softwareList.OrderBy(i => i.GetLocalisedName()).ThenBy(i => i.ManaCost).ToList();
                    break;
                case SoftwareOrder.ManaCostAscending:
                    softwareList = softwareList.OrderBy(i => i.ManaCost).ThenBy(i => i.GetLocalisedName()).ToList();
                    break;
                case SoftwareOrder.ManaCostDescending:
                    softwareList = softwareList.OrderByDescending(i => i.ManaCost).ThenBy(i => i.GetLocalisedName()).ToList();
                    break;
                case SoftwareOrder.Type:
                    softwareList = softwareList.OrderBy(i => i.SoftwareType).ThenBy(i => i.GetLocalisedName()).ThenBy(i => i.ManaCost).ToList();
                    break;
            }

            return softwareList;
        }
    }
}
