using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
   /// <summary>
   /// Helper functions for firing off ValueChanging and ValueChanged events.
   /// </summary>
   public static class ValueChanging
   {
      /// <summary>
      /// Changes a value, firing changing and changed events as appropriate.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static void ChangeValue<T>(ref T currentValue, T newValue, object sender = null, ValueChangingEventHandler<T> changing = null, ValueChangedEventHandler<T> changed = null)
      {
         // An equal value changes nothing and fires nothing. A changing handler may cancel, or
         // put another value in AdjustedValue.
         if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
            return;

         if (changing != null)
         {
            var args = new ValueChangingEventArgs<T>(currentValue, newValue);

            changing(sender, args);
            if (args.Cancel)
               return;

            newValue = args.AdjustedValue;
         }

         var oldValue = currentValue;

         currentValue = newValue;
         changed?.Invoke(sender, new ValueChangedEventArgs<T>(oldValue, newValue));
      }
   }

   /// <summary>
   /// Arguments for when a value is changing. Allows for AdjustedValue to return a different new value.
   /// </summary>
   public class ValueChangingEventArgs<T> : EventArgs
   {
      private T m_AdjustedValue;
      private bool m_Cancel;
      /// <summary>
      /// For an object initializer, which sets OldValue and Value.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ValueChangingEventArgs() : this(default(T), default(T))
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ValueChangingEventArgs(T oldValue, T newValue)
      {
         OldValue = oldValue;
         NewValue = newValue;
         AdjustedValue = newValue;
      }

      /// <summary>
      /// Settable by an object initializer (World's CurrentSoundListener sets the previous value).
      /// </summary>
      public T OldValue
      {
         get;
         [MethodImpl(MethodImplOptions.NoInlining)]
         set;
      }

      public T NewValue
      {
         get;
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set;
      }

      /// <summary>
      /// The value changed to: setting it sets NewValue and AdjustedValue, as the constructor does.
      /// </summary>
      public T Value
      {
         get { return NewValue; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set
         {
            NewValue = value;
            AdjustedValue = value;
         }
      }

      /// <summary>
      /// Cancel and AdjustedValue have public setters, so a changing handler can veto the change or
      /// substitute another value.
      /// </summary>
      public bool Cancel
      {
         get { return m_Cancel; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_Cancel = value; }
      }

      /// <summary>
      /// AdjustedValue lives apart from NewValue, so a substitute leaves the proposed value
      /// readable.
      /// </summary>
      public T AdjustedValue
      {
         get { return m_AdjustedValue; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_AdjustedValue = value; }
      }
   }

   /// <summary>
   /// Arguments for when an item is added or removed.
   /// </summary>
   public class ItemEventArgs<T> : EventArgs
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ItemEventArgs(T item)
      {
         Item = item;
      }

      /// <summary>
      /// Item is read-only to handlers, and the same type serves for both additions and removals.
      /// </summary>
      public T Item
      {
         get;
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set;
      }
   }
}
