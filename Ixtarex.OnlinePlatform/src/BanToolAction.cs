/*
 * Catalogue of ban-tool actions, each a static instance carrying an id, a display name and a code,
 * with Actions as the static list of them; the private constructors mean only this class can make
 * instances.
 */
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform {
    public class BanToolAction {
        public static BanToolAction Ban;
        public static BanToolAction Unban;
        public static BanToolAction ExceptFromBanning;
        public static BanToolAction CustomAction;
        public static BanToolAction UnexceptFromBanning;

        public int Id {
            get;
            private set;
        }

        public string Name {
            get;
            private set;
        }

        public string Code {
            get;
            private set;
        }

        public static List<BanToolAction> Actions;

        private BanToolAction() { }

        private BanToolAction(int id, string name, string code) {

        }
    }
}
