/*
 * One row of a conversion table that pairs an amount of a named energy type with an amount of a
 * named currency type, numbered by Id. The loader sets each column through its set-only property.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    public class ClanEnergyConverterData : Ixtarex.Engine.TableLoader.GenericElement<int>
    {
        private int indexData = 0;

        private String energyType = "";
        private int energyAmount = 0;
        private String currencyType = "";
        private int currencyAmount = 0;

        public int Id {
            set
            {
                indexData = value;
            }
        }
        public String EnergyType {
            set
            {
                energyType = value;
            }
        }
        public int EnergyAmount {
            set
            {
                energyAmount = value;
            }
        }
        public String CurrencyType {
            set
            {
                currencyType = value;
            }
        }
        public int CurrencyAmount {
            set
            {
                currencyAmount = value;
            }
        }
    }
}
