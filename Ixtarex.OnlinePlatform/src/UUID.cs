using System;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// A unique id, compared by value. Text that reads as a GUID is kept in its one canonical form,
    /// so "{A...}" and "a..." are the same id; any other text is kept as it is.
    /// </summary>
    public struct UUID : IEquatable<UUID> {
        private readonly string value;

        public UUID(string text) {
            Guid guid;
            value = Guid.TryParse(text, out guid) ? guid.ToString() : text;
        }

        public bool Equals(UUID other) {
            return value == other.value;
        }

        public override bool Equals(object obj) {
            return obj is UUID && Equals((UUID)obj);
        }

        public override int GetHashCode() {
            return value == null ? 0 : value.GetHashCode();
        }

        public override string ToString() {
            return value;
        }
    }
}
