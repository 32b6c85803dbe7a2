/*
 * Holds the old and new values of a change as event arguments; their setters are private, so both
 * stay as the constructor set them.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
   /// <summary>
   /// Arguments for when a value has changed.
   /// </summary>
   public class ValueChangedEventArgs<T> : EventArgs
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ValueChangedEventArgs(T oldValue, T newValue)
      {
         OldValue = oldValue;
         // ValueChanging.ChangeValue passes the value it actually stored here, which is a changing
         // handler's AdjustedValue when one ran.
         NewValue = newValue;
      }

      public T OldValue
      {
         get;
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set;
      }

      public T NewValue
      {
         get;
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set;
      }
   }
}
