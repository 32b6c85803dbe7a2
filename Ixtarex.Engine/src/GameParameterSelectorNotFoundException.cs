/*
 * A plain Exception subclass with the three usual constructors, which pass the message and inner
 * exception on to Exception.
 */
namespace Ixtarex.Engine {

    using System;

    public class GameParameterSelectorNotFoundException : Exception {

        public GameParameterSelectorNotFoundException() {
        }

        public GameParameterSelectorNotFoundException(string message) : base(message) {
        }

        public GameParameterSelectorNotFoundException(string message, Exception inner) : base(message, inner) {
        }
    }
}
