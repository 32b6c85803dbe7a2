/*
 * Named set of ban-tool account operation codes, each exposed as a static field of the class's own
 * type; both constructors are private and so is the code's setter, so only this class can create
 * instances or set their code string.
 */
namespace Ixtarex.OnlinePlatform {
    public class BanToolAccountOperationCode {
        public static BanToolAccountOperationCode Ban;
        public static BanToolAccountOperationCode Unban;
        public static BanToolAccountOperationCode SeshatBan;
        public static BanToolAccountOperationCode SeshatUnban;
        public static BanToolAccountOperationCode ChangeStatus;
        public static BanToolAccountOperationCode RemoveFromTles;
        public static BanToolAccountOperationCode ExceptFromBanning;
        public static BanToolAccountOperationCode ResetProgress;
        public static BanToolAccountOperationCode ChangeOffenseCount;

        public string AccountOperationCode {
            get;
            private set;
        }

        private BanToolAccountOperationCode() { }

        private BanToolAccountOperationCode(string accountOperationCode) {
        }
    }
}
