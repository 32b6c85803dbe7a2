/*
 * Keeps a pool of game objects built from a template chosen by name. Setting a different
 * TemplateName looks the template up through the local manager. OnPoolChanged builds the pool from
 * that template with the InitialSize and MaxSize values: an ObjectPool when IsForPreloading is
 * set, otherwise a SleepingObjectPool. OnStop, DisposePool and Dispose all go through
 * OnTemplateChanged, which disposes and clears any current pool. IsForPreloading can be set only
 * before the component is Created.
 */
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  [ComponentAttribute("Misc/Object Pool")]
  public class ObjectPoolComponent : Component, IDisposable
  {
    bool isForPreloading;

    GameObjectPool pool;

    int minSize;
    int maxSize;

    string templateName;
    TObject template;

    [FileName("All", "*.*")]
    public string TemplateName { [MethodImpl(MethodImplOptions.NoInlining)] set { if (value != templateName) { templateName = value; OnTemplateNameChanged(); } } }

    public bool IsForPreloading { [MethodImpl(MethodImplOptions.NoInlining)] set { if (Initialized) { throw new GameException("Property IsForPreloading can't be used when the Pool is running!"); } isForPreloading = value; } }

    /// <summary>
    /// Whether the component is initialised (Created): the pool runs from then on.
    /// </summary>
    bool Initialized { [MethodImpl(MethodImplOptions.NoInlining)] get { return Created; } }

    /// <summary>
    /// The value is stored in minSize, which is passed to the pool as its initial size and is also
    /// checked in OnTemplateChanged.
    /// </summary>
    public int InitialSize { [MethodImpl(MethodImplOptions.NoInlining)] set { minSize = value; } }
    public int MaxSize { [MethodImpl(MethodImplOptions.NoInlining)] set { maxSize = value; } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ObjectPoolComponent() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnTemplateNameChanged()
    {
      // A null or empty name clears the template instead of looking it up.
      template = !String.IsNullOrEmpty(templateName) ? Manager.LocalManager.GetTemplate(templateName) : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnTemplateChanged()
    {
      // The throw comes before any pool is disposed, so the check also applies when OnStop,
      // DisposePool or Dispose runs with a nonzero initial size and a NetworkAll template.
      if (minSize != 0 && template != null && template.NetworkAll)
      {
        throw new GameException("Cannot instantiate objects from a template with children and store them when using pools. Pool of '{0}'", template.Name);
      }
      if (pool != null)
      {
        // Disposing before clearing the field ensures a later OnPoolChanged replaces a pool that
        // has already been released.
        pool.Dispose();
        pool = null;
      }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnPoolChanged()
    {
      if (template != null)
      {
        // With no template, the pool field is left unchanged. A preloading pool creates its
        // objects anew; the other kind keeps returned objects asleep for reuse.
        if (isForPreloading) { pool = new ObjectPool(Manager, template, minSize, maxSize); }
        else { pool = new SleepingObjectPool(Manager, template, minSize, maxSize); }
      }
    }

    [Util.InfoText]
    [System.ComponentModel.Browsable(true)]
    public string Usage { [MethodImpl(MethodImplOptions.NoInlining)] get { return "<color=white>Attach to an component to save literals in it as string.</color>"; } }

    [System.ComponentModel.Browsable(false)]
    public TObject Template { [MethodImpl(MethodImplOptions.NoInlining)] get { return template; } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStop()
    {
      DisposePool();
      base.OnStop();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisposePool()
    {
      OnTemplateChanged();

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      OnTemplateChanged();
    }
  }
}
