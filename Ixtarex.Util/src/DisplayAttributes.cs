using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
   /// <summary>
   /// Takes no arguments, so only its presence matters. It may be applied only to classes, as on
   /// FileNameAttribute and ChoiceAttribute.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class)]
   public class NonCollectionAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public NonCollectionAttribute()
      {
      }
   }
   /// <summary>
   /// Helper attribute. Convenient for displaying a combo box to choose files from a games working directory.
   /// </summary>
   [NonCollection]
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
   public class FileNameAttribute : Attribute
   {
      /// <summary>
      /// Tag and Filter have private setters, so in attribute usage they can only come from the
      /// constructor arguments.
      /// </summary>
      private string m_Tag;
      private string m_Filter;
      private bool m_MustExist;
      /// <summary>
      /// Contructs an instance of the FileName attrubute given all of its params.
      /// </summary>
      /// <param name="tag">A string to be processed by the ContentManager to retrieve the correct source folder. "FX", "Textures", "Meshes", etc.</param>
      /// <param name="filter">All the valid file extensions to be included in the combo box.</param>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public FileNameAttribute(string tag = "All", string filter = "*.*")
      {
      }

      /// <summary>
      /// A string to be processed by the ContentManager to retrieve the correct source folder. "FX", "Textures", "Meshes", etc.
      /// </summary>
      public string Tag
      {
         get { return m_Tag; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_Tag = value; }
      }
      /// <summary>
      /// All the valid file extensions to be included in the combo box.
      /// </summary>
      public string Filter
      {
         get { return m_Filter; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_Filter = value; }
      }

      /// <summary>
      /// MustExist has a public setter, so unlike Tag and Filter it can be given as a named
      /// argument, for example [FileName("Textures", "*.png", MustExist = true)].
      /// </summary>
      public bool MustExist
      {
         get { return m_MustExist; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_MustExist = value; }
      }
   }
   /// <summary>
   /// Helper attribute. Convenient for displaying a folder picker to choose a folder from the game's working directory.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
   public class FolderAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public FolderAttribute()
      {
      }
   }

   /// <summary>
   /// Helper attribute. Convenient for displaying an icon in the Editor.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
   public class IconAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public IconAttribute()
      {
      }
   }

   /// <summary>
   /// Helper attribute. Convenient for displaying a sound control in the Editor.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class SoundAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public SoundAttribute()
      {
      }
   }

   /// <summary>
   /// Helper attribute. Convenient for displaying a animation clip in the Editor.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class AnimationClipAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public AnimationClipAttribute()
      {
      }
   }

   /// <summary>
   /// Attribute for specifying the inputs on an AnimationTree for an AnimationBasePose. The value stored on the GIE object should be the name of the TreeInput.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class MorphemeAnimationClipAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public MorphemeAnimationClipAttribute()
      {
      }
   }

   /// <summary>
   /// Helper attribute. Convenient for displaying a texture control in the Editor.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class TextureAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public TextureAttribute()
      {
      }
   }

   /// <summary>
   /// Helper attribute. Convenient for displaying a Localization.LocalString string editor.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class LocalizationStringAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public LocalizationStringAttribute()
      {
      }
   }

   /// <summary>
   /// Helper attribute. Convenient for displaying an InfoTextControl.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class InfoTextAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public InfoTextAttribute()
      {
      }
   }

   /// <summary>
   /// Helper attribute. Convenient for displaying a combo box of choices, specified by a property.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
   [NonCollection]
   public class ChoiceAttribute : Attribute
   {
      /// <summary>
      /// The member is named by a string, so the compiler does not check it. Renaming the
      /// referenced property means updating every usage of this string as well.
      /// </summary>
      private string m_ChoicesPropertySource;
      /// <summary>
      /// Constructs a ChoiceAttribute given which string property on this object sets the possible values.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ChoiceAttribute(string choicesPropertySource)
      {
      }

      /// <summary>
      /// Which string property on this object sets the possible values.
      /// </summary>
      public string ChoicesPropertySource
      {
         get { return m_ChoicesPropertySource; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_ChoicesPropertySource = value; }
      }
   }

   /// <summary>
   /// Both bounds name other members by string rather than holding constants. Neither name is
   /// checked by the compiler.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
   public class RangeAttribute : Attribute
   {
      private string m_MinPropertySource;
      private string m_MaxPropertySource;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public RangeAttribute(string minPropertySource, string maxPropertySource)
      {
      }

      public string MinPropertySource
      {
         get { return m_MinPropertySource; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_MinPropertySource = value; }
      }
      public string MaxPropertySource
      {
         get { return m_MaxPropertySource; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_MaxPropertySource = value; }
      }
   }

   /// <summary>
   /// Both permissions default to true, so [List] alone allows adding and removing. Pass false to
   /// lock either one, positionally, because the setters are private.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
   public class ListAttribute : Attribute
   {
      private bool m_CanAddItems;
      private bool m_CanRemoveItems;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ListAttribute(bool canAddItems = true, bool canRemoveItems = true)
      {
      }

      public bool CanAddItems
      {
         get { return m_CanAddItems; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_CanAddItems = value; }
      }
      public bool CanRemoveItems
      {
         get { return m_CanRemoveItems; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_CanRemoveItems = value; }
      }
   }

   [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
   public class CanAddItemsAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public CanAddItemsAttribute()
      {
      }
   }

   /// <summary>
   /// The argument defaults to true, so [AllowEmpty] alone means allow; [AllowEmpty(false)] is
   /// needed to forbid.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
   public class AllowEmptyAttribute : Attribute
   {
      private bool m_Allow;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public AllowEmptyAttribute(bool allowEmpty = true)
      {
      }

      public bool Allow
      {
         get { return m_Allow; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_Allow = value; }
      }
   }

   /// <summary>
   /// As with AllowEmpty, a bare [AllowNull] means allow, and false must be passed to forbid.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
   public class AllowNullAttribute : Attribute
   {
      private bool m_Allow;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public AllowNullAttribute(bool allowNull = true)
      {
      }

      public bool Allow
      {
         get { return m_Allow; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         private set { m_Allow = value; }
      }
   }

   /// <summary>
   /// DisplayName, ShowInContext and ShowInProperties have public setters, so they can be given as
   /// named arguments, for example [Verb("Reset", ShowInContext = true)].
   /// </summary>
   [AttributeUsage(AttributeTargets.Method)]
   public class VerbAttribute : Attribute
   {
      /// <summary>
      /// Pairs a verb method with the object it runs on. Being a struct, setting a field on a copy
      /// leaves the original unchanged.
      /// </summary>
      public struct VerbInfo
      {
         public object Instance;
         public string DisplayName;
         public string Description;
         public MethodInfo MethodInfo;
         public Action Action;

         /// <summary>
         /// Both getters repeat the reflection lookups on every read. Instance and MethodInfo must
         /// both be set, or the getter throws.
         /// </summary>
         public bool Enabled
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
               // Passing inherit as true means these attributes are also found on a base method
               // that this method overrides.
               EnabledIfAttribute enabledIfAttribute = (EnabledIfAttribute)MethodInfo.GetCustomAttribute(typeof(EnabledIfAttribute), true);
               StringValidAttribute stringValidAttribute = (StringValidAttribute)MethodInfo.GetCustomAttribute(typeof(StringValidAttribute), true);

               // EnabledIf takes precedence: when a method carries it, any StringValid attribute
               // on the same method is ignored.
               if (enabledIfAttribute != null)
               {
                  // The name is resolved case-sensitively against the runtime type of Instance,
                  // public or not, but never a static property. A missing property disables the
                  // verb rather than throwing.
                  PropertyInfo propertyInfo = Instance.GetType().GetProperty(enabledIfAttribute.PropertyName, BindingFlags.Default | BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                  if (propertyInfo == null)
                     return false;

                  object value = propertyInfo.GetValue(Instance, null);
                  // A bool is used as is. Null and empty strings disable the verb. Any other value
                  // leaves it enabled, so an int property holding 0 still counts as enabled.
                  if (value is bool)
                     return (bool)value;

                  if (ReferenceEquals(value, null))
                     return false;

                  if (value is string)
                  {
                     if (String.IsNullOrEmpty((string)value))
                        return false;
                  }
               }
               else if (stringValidAttribute != null)
               {
                  // StringValid names a field, not a property. A missing field, a null value or an
                  // empty string disables the verb.
                  FieldInfo fieldInfo = Instance.GetType().GetField(stringValidAttribute.FieldName, BindingFlags.Default | BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                  if (fieldInfo == null)
                     return false;

                  object value = fieldInfo.GetValue(Instance);

                  if (ReferenceEquals(value, null))
                     return false;

                  if (value is string)
                  {
                     if (String.IsNullOrEmpty((string)value))
                        return false;
                  }
               }

               // Reached when there is no condition attribute, or when the condition value is
               // non-null, not a bool and not an empty string.
               return true;
            }
         }

         public bool Visible
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
               // Unlike Enabled, only a bool value can hide the verb here. Null or a value of any
               // other type leaves it visible, but a missing property still hides it.
               VisibleIfAttribute visibleIfAttribute = (VisibleIfAttribute)MethodInfo.GetCustomAttribute(typeof(VisibleIfAttribute), true);

               if (visibleIfAttribute != null)
               {
                  PropertyInfo propertyInfo = Instance.GetType().GetProperty(visibleIfAttribute.PropertyName, BindingFlags.Default | BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                  if (propertyInfo == null)
                     return false;

                  object value = propertyInfo.GetValue(Instance, null);
                  if (value is bool)
                     return (bool)value;
               }

               return true;
            }
         }
      }
      private bool m_ShowInContext;
      private bool m_ShowInProperties;
      private string m_DisplayName;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public VerbAttribute()
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      public VerbAttribute(string displayName)
      {
      }

      public bool ShowInContext
      {
         get { return m_ShowInContext; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_ShowInContext = value; }
      }

      public bool ShowInProperties
      {
         get { return m_ShowInProperties; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_ShowInProperties = value; }
      }
      public string DisplayName
      {
         get { return m_DisplayName; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_DisplayName = value; }
      }
   }

   [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
   public class ComposableAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ComposableAttribute()
      {
      }
   }

   /// <summary>
   /// Color is a plain string rather than a colour type, so its format is not checked here.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class RadiusAttribute : Attribute
   {
      private string m_Color;
      private bool m_ShowSphere;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public RadiusAttribute()
      {
      }

      public string Color
      {
         get { return m_Color; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_Color = value; }
      }

      public bool ShowSphere
      {
         get { return m_ShowSphere; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_ShowSphere = value; }
      }
   }

   [AttributeUsage(AttributeTargets.Property)]
   public class AxisBoxAttribute : Attribute
   {
      private string m_Color;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public AxisBoxAttribute()
      {
      }

      public string Color
      {
         get { return m_Color; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_Color = value; }
      }
   }

   /// <summary>
   /// AllowAlpha can come from the second constructor or as a named argument, for example
   /// [Color(AllowAlpha = true)].
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class ColorAttribute : Attribute
   {
      private bool m_AllowAlpha;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ColorAttribute()
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ColorAttribute(bool allowAlpha)
      {
      }

      public bool AllowAlpha
      {
         get { return m_AllowAlpha; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_AllowAlpha = value; }
      }
   }


   /// <summary>
   /// Helper attribute. Convenient for displaying a node name picker.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public class NodeNameAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public NodeNameAttribute()
      {
      }
   }

   /// <summary>
   /// For verbs, PropertyName must name an instance property on the object the method runs on.
   /// AllowMultiple is false, so each member carries at most one.
   /// </summary>
   [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
   public class EnabledIfAttribute : Attribute
   {
      private string m_PropertyName;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public EnabledIfAttribute(string propertyName)
      {
      }

      public string PropertyName
      {
         get { return m_PropertyName; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_PropertyName = value; }
      }
   }
   /// <summary>
   /// For verbs, FieldName must name a field on the object the method runs on; the verb is enabled
   /// while that field holds a non-empty value.
   /// </summary>
   [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
   public class StringValidAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public StringValidAttribute(string fieldName)
      {
         FieldName = fieldName;
      }

      public string FieldName
      {
         get;
         [MethodImpl(MethodImplOptions.NoInlining)]
         set;
      }
   }
   /// <summary>
   /// For verbs, a missing property hides the target, while a property of a non-bool type leaves it
   /// visible.
   /// </summary>
   [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
   public class VisibleIfAttribute : Attribute
   {
      private string m_PropertyName;
      [MethodImpl(MethodImplOptions.NoInlining)]
      public VisibleIfAttribute(string propertyName)
      {
      }

      public string PropertyName
      {
         get { return m_PropertyName; }
         [MethodImpl(MethodImplOptions.NoInlining)]
         set { m_PropertyName = value; }
      }
   }
}
