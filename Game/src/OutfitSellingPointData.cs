/*
 * Carries one selling point for an outfit: a number, a localization ID, a stat name, a list of
 * amounts and a MOBA-only flag. Each one is set through a write-only property.
 */
using System.Collections.Generic;

namespace Game
{
    public class OutfitSellingPointData
    {
        int sellingPointNumber;
        public int SellingPointNumber
        {
            set { sellingPointNumber = value; }
        }
        string sellingPointLocID;
        public string SellingPointLocID
        {
            set { sellingPointLocID = value; }
        }
        string statname;
        public string Statname
        {
            set { statname = value; }
        }
        List<int> amount;
        public List<int> Amount
        {
            // Stores the list reference that was passed in, so later changes to the caller's list
            // show up here.
            set { amount = value; }
        }
        bool showOnlyIfMoba;
        public bool ShowOnlyIfMoba
        {
            set { showOnlyIfMoba = value; }
        }

    }
}
