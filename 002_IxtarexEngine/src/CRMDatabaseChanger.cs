namespace Ixtarex.Engine {

    using System.Collections.Generic;

    using Newtonsoft.Json.Linq;

    /// <summary>
    /// One cell override: the new value, the reference value it applies to, and the operator saying
    /// how the new value is applied.
    /// </summary>
    public class CRMTableCell {
        private object cellNewValue;
        private string cellRefValue;
        private CellValueOperator cellOperator;

        public object CellNewValue {
            get {
                return this.cellNewValue;
            }
            private set {
                this.cellNewValue = value;
            }
        }

        public string CellRefValue {
            get {
                return this.cellRefValue;
            }
            private set {
                this.cellRefValue = value;
            }
        }

        public CellValueOperator Operator {
            get {
                return this.cellOperator;
            }
            private set {
                this.cellOperator = value;
            }
        }

        public CRMTableCell(string refValue, JToken jsonTableCell) {
        }

        /// <summary>
        /// SET is 0, so a cell whose operator is never assigned reads as SET.
        /// </summary>
        public enum CellValueOperator {
            SET = 0,
            ADD = 1,
            MUL = 2,
        }
    }


    /// <summary>
    /// The changes to one field of a table, with IndexField naming the field used to pick rows and
    /// one entry per changed cell.
    /// </summary>
    public class CRMTableFieldChanger {
        private string fieldToChange;
        private string indexField;
        private List<CRMTableCell> tableCells;

        public string FieldToChange {
            get {
                return this.fieldToChange;
            }
            private set {
                this.fieldToChange = value;
            }
        }

        public string IndexField {
            get {
                return this.indexField;
            }
            private set {
                this.indexField = value;
            }
        }

        public List<CRMTableCell> TableCells {
            get {
                return this.tableCells;
            }
            private set {
                this.tableCells = value;
            }
        }

        public CRMTableFieldChanger(string idxField, string fieldChange, JObject jsonTableCells) {
        }
    }


    /// <summary>
    /// fieldIndexSeparator is static, so every table changer shares the same separator character.
    /// </summary>
    public class CRMTableChanger {
        private static char fieldIndexSeparator;
        private string tableName;
        private List<CRMTableFieldChanger> fieldChangers;

        public string TableName {
            get {
                return this.tableName;
            }
            private set {
                this.tableName = value;
            }
        }

        public List<CRMTableFieldChanger> FieldChangers {
            get {
                return this.fieldChangers;
            }
            private set {
                this.fieldChangers = value;
            }
        }

        public CRMTableChanger(string tablename, JObject jsonTable) {
        }
    }


    /// <summary>
    /// Top-level set of table overrides, built from a JSON object of override tables.
    /// </summary>
    public class CRMDatabaseChanger {
        private List<CRMTableChanger> tableChangers;

        public List<CRMTableChanger> TableChangers {
            get {
                return this.tableChangers;
            }
            private set {
                this.tableChangers = value;
            }
        }

        public CRMDatabaseChanger() {
        }

        /// <summary>
        /// With no argument this overload and the parameterless one both fit; C# picks the
        /// parameterless one because it needs no default filled in.
        /// </summary>
        public CRMDatabaseChanger(JObject overrideTables = null) {
        }

        public void ParseTableChangers(JObject overrideTables) {
        }

        public void Clear() {
        }
    }
}
