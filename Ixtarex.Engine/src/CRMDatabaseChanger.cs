/*
 * Turns a JSON object of table overrides into a list of row changes. CRMDatabaseChanger walks the
 * object's properties, one per table, and builds one CRMTableChanger for each change object,
 * keeping the JSON order. Each CRMTableChanger reads a row number, an optional rename, a
 * row-deletion flag, deleted column indexes and new cell values, turning JSON numbers into int or
 * float cells. Every setter is private, but callers can still edit the returned lists and
 * dictionaries in place.
 */
namespace Ixtarex.Engine {

    using System.Collections.Generic;

    using Newtonsoft.Json.Linq;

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

        public enum CellValueOperator {
            SET = 0,
            ADD = 1,
            MUL = 2,
        }
    }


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

        /// <summary>
        /// The changed row, counted from 1.
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// The table's new name, null to keep it.
        /// </summary>
        public string NewName { get; private set; }

        public bool DeletedRow { get; private set; }

        public List<int> DeletedColumns { get; private set; }

        /// <summary>
        /// The new cell values of the row, by column index.
        /// </summary>
        public Dictionary<int, object> AddedOrUpdatedColumnValues { get; private set; }

        /// <summary>
        /// Reads one row's change: {"Row": 2, "NewName": "…", "DeletedRow": false,
        /// "DeletedColumns": [3], "AddedOrUpdatedColumnValues": {"1": 10}}; every key but Row may be left out.
        /// </summary>
        public CRMTableChanger(string tablename, JObject jsonTable) {
            this.TableName = tablename;
            // Row is required: if Row is missing, this cast throws and the whole constructor
            // fails.
            this.Row = (int)jsonTable["Row"];
            // A missing NewName casts to null, which per NewName's comment keeps the table's name.
            this.NewName = (string)jsonTable["NewName"];
            // The nullable cast lets a missing DeletedRow fall back to false instead of throwing.
            this.DeletedRow = (bool?)jsonTable["DeletedRow"] ?? false;
            this.DeletedColumns = new List<int>();
            // A missing DeletedColumns casts to null and is replaced by an empty array, so
            // DeletedColumns is empty rather than null; each element must convert to int.
            foreach (JToken column in (JArray)jsonTable["DeletedColumns"] ?? new JArray()) {
                this.DeletedColumns.Add((int)column);
            }
            this.AddedOrUpdatedColumnValues = new Dictionary<int, object>();
            // Keys are column indexes written as strings, parsed with the invariant culture; a
            // non-numeric key makes int.Parse throw. For {"1": 10, "4": 2.5} the dictionary
            // becomes {1: 10 as int, 4: 2.5f as float}.
            foreach (JProperty cell in ((JObject)jsonTable["AddedOrUpdatedColumnValues"] ?? new JObject()).Properties()) {
                this.AddedOrUpdatedColumnValues[int.Parse(cell.Name, System.Globalization.CultureInfo.InvariantCulture)] = CellValue(cell.Value);
            }
        }

        /// <summary>
        /// JSON numbers become the int and float cells a loaded table holds.
        /// </summary>
        private static object CellValue(JToken value) {
            // JSON null stays null and integers become int; an integer outside the int range makes
            // the cast throw. Floats become single-precision float, and any other token goes
            // through the string cast.
            switch (value.Type) {
                case JTokenType.Null:
                    return null;
                case JTokenType.Integer:
                    return (int)value;
                case JTokenType.Float:
                    return (float)value;
                default:
                    return (string)value;
            }
        }
    }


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
            this.tableChangers = new List<CRMTableChanger>();
        }

        /// <summary>
        /// Calling with no argument picks the parameterless constructor above instead, because
        /// overload resolution prefers it; a null argument leaves the changer list empty.
        /// </summary>
        public CRMDatabaseChanger(JObject overrideTables = null) {
            this.tableChangers = new List<CRMTableChanger>();
            if (overrideTables != null) {
                ParseTableChangers(overrideTables);
            }
        }

        /// <summary>
        /// Each property names a table and holds one row's change, or an array of them applied in order.
        /// </summary>
        public void ParseTableChangers(JObject overrideTables) {
            foreach (JProperty table in overrideTables.Properties()) {
                // A single change object is wrapped in a one-element array, so both shapes go
                // through the same loop. {"Items": [{"Row": 1}, {"Row": 2}]} adds two changers
                // named Items in that order; {"Items": {"Row": 3}} adds one.
                JArray changes = table.Value as JArray ?? new JArray(table.Value);
                // The foreach casts each element to JObject, so an array holding anything but
                // objects throws InvalidCastException.
                foreach (JObject change in changes) {
                    this.tableChangers.Add(new CRMTableChanger(table.Name, change));
                }
            }
        }

        /// <summary>
        /// Empties the existing list in place, so a list taken earlier through TableChangers is
        /// empty afterwards too.
        /// </summary>
        public void Clear() {
            this.tableChangers.Clear();
        }
    }
}
