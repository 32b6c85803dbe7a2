/*
 * Pre-pools templates named by attributes on an object's public instance members, either on the
 * calling thread or on a background task. PrePoolObject scans each runtime type once, caches the
 * attributed members, and for each one either reads a template path string or, when the value is
 * not a string, treats it as a GameObject and pre-pools the template of every component whose type
 * carries the attribute. Both routes pass world, path, increment, max, gameplay and enforce flags
 * to a sync or async callback. A shared concurrent map from template path to pool manager links
 * them: the async route registers its manager after starting a refine, and the sync route waits on
 * a registered manager until it reports Loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Threading.Tasks;
using Ixtarex.Templates;
using System.Collections.Concurrent;
using System.Reflection;
using Ixtarex.Aspects;

namespace Game
{
	internal static class PoolHelper
	{
		#region Properties

		/// <summary>
		/// When true, every refine uses the max count, overriding an attribute's own enforceMaximum
		/// of false.
		/// </summary>
		public static bool UseMaximum { get; set; }

		#endregion

		#region Methods

		public static void PrePool(Ixtarex.Engine.Component component)
		{
			PoolHelper.PrePool(component, component.World);
		}

		public static void PrePool(object obj, World world)
		{
			PoolHelper.PrePoolObject(obj, world, (w, t, i, m, g, em) => PrePoolTemplate(w, t, i, m, g, em));
		}

		/// <summary>
		/// Fires and forgets a pool manager component on an object.
		/// </summary>
		public static void PrePoolAsync(Ixtarex.Engine.Component component)
		{
			PoolHelper.PrePoolAsync(component, component.World);
		}

		/// <summary>
		/// Fires and forgets a pool manager component on an object.
		/// </summary>
		public static void PrePoolAsync(object obj, World world)
		{
			PoolHelper.PrePoolObject(obj, world, (w, t, i, m, g, em) => PrePoolTemplateAsync(w, t, i, m, g, em));
		}

		private static void PrePoolObject(object obj, World world, Action<World, string, int, int, bool, bool> prePoolTemplateFunction)
		{
			// Find properties decorated with the PrePoolAttribute.
			var prePoolableProperties = PoolHelper.prePoolableProperties.GetOrAdd(obj.GetType(),
				t => t.GetFieldsOrProperties(BindingFlags.Instance | BindingFlags.Public)
						.Where(p => p.MemberInfo.IsDefined(typeof(PrePoolBaseAttribute), true))
						.Select(p => new { Attribute = p.MemberInfo.GetCustomAttribute<PrePoolBaseAttribute>(true), Property = p })
						.Select(p => new PrePoolableProperty(p.Attribute, p.Property))
						.ToArray());

			// A type without attributed members caches an empty array, so later calls for it
			// return here without reflection.
			if (prePoolableProperties.Length == 0)
			{
				return;
			}

			foreach (var property in prePoolableProperties)
			{
				// Check if it's a object pool or component pool.
				var templatePath = property.Property.GetValue(obj) as string;
				// A string value is a template path; any other value, including null, goes to the
				// component branch.
				if (templatePath != null)
				{
					bool gameplay;
					int increment;
					int max;
					bool enforceMaximum;
					// The attribute supplies the numbers; a dynamic attribute reads them from obj.
					property.Attribute.GetValues(obj, out gameplay, out increment, out max, out enforceMaximum);

					prePoolTemplateFunction(world, templatePath, increment, max, gameplay, enforceMaximum);
				}
				else
				{
					// Else find all components of that are annotated with the attribute.
					var components = property.Property.GetValue(obj) as GameObject;

                    // Here the attribute is looked up on each component's type, not on the member;
                    // components whose type lacks it are skipped.
                    var annotatedComponentsAndAttributes = components.Components
                        .Select(c => new { Component = c, Attribute = Utils.GetAttribute<PrePoolBaseAttribute>(c.GetType()) })
                        .Where(p => p.Attribute != null);

					foreach (var annotatedComponentAndAttribute in annotatedComponentsAndAttributes)
					{
						bool gameplay;
						int increment;
						int max;
						bool enforceMaximum;
                        // Values are read from the component, so dynamic member names resolve
                        // against it rather than obj.
                        annotatedComponentAndAttribute.Attribute.GetValues(annotatedComponentAndAttribute.Component, out gameplay, out increment, out max, out enforceMaximum);

						// The template name of the component's game object serves as the template
						// path.
						prePoolTemplateFunction(world, annotatedComponentAndAttribute.Component.GameObject.Template.Name.Name, increment, max, gameplay, enforceMaximum);
					}
				}
			}
		}

		public static void PrePoolTemplate(World world, string templatePath, int increment, int max, bool gameplay, bool enforceMaximum = false)
		{
			PoolManagerComponent poolManager;

			if (PoolHelper.poolManagersByTemplatePath.TryGetValue(templatePath, out poolManager))
			{
				// Async prepooling is still in progress. We need to wait until all of it has been prepooled before we can do this prepooling synchronously.
				// (Basically prepooling async then refining synchronously. Not the most performant way but it works.)
				while (poolManager.LoadingState != LoadingState.Loaded)
				{
					System.Threading.Thread.Sleep(0);
				}
			}
			else
			{
				// With no registered manager, the world root's PoolManagerComponent is used
				// instead.
				poolManager = world.Root.GetComponent<PoolManagerComponent>(true);
			}

			// With increment 5 and max 20, either flag refines to 20; otherwise to 5.
			if (enforceMaximum || PoolHelper.UseMaximum)
			{
				poolManager.Refine(templatePath, max, gameplay);
			}
			else
			{
				poolManager.Refine(templatePath, increment, gameplay);
			}
		}

		public static void PrePoolTemplateAsync(World world, string templatePath, int increment, int max, bool gameplay, bool enforceMaximum = false)
		{
			// Logs a warning from the second call onward for the same path, since recorded keys
			// are never removed.
			PerformanceHelper.WarnIfNotFirstMemoryAllocation("PrePoolTemplateAsync", templatePath);
			// The task is not awaited, so the caller returns at once and its completion or failure
			// is not observed here.
			Task.Factory.StartNew(() => PoolHelper.PrePoolTemplateAsyncFireAndForget(world, templatePath, increment, max, gameplay, enforceMaximum));
		}

		private static void PrePoolTemplateAsyncFireAndForget(World aWorld, string templatePath, int increment, int max, bool gameplay, bool enforceMaximum)
		{
			PoolManagerComponent poolManager;
			if (PoolHelper.poolManagersByTemplatePath.TryGetValue(templatePath, out poolManager))
			{
				// If we are already loading up this prepool, let's not get involved.
				return;
			}
			else
			{
				poolManager = aWorld.Root.GetComponent<PoolManagerComponent>(true);
			}


			if (enforceMaximum || PoolHelper.UseMaximum)
			{
				// Both completion callbacks are empty, so results are discarded.
				poolManager.RefineTemplateAsync(templatePath, max, gameplay, new TObjectProcessingCompletedCallback(o => { }, (p, q) => { }));
			}
			else
			{
				poolManager.RefineTemplateAsync(templatePath, increment, gameplay, new TObjectProcessingCompletedCallback(o => { }, (p, q) => { }));
			}

			// Registration comes after the refine starts; TryAdd leaves an existing entry for the
			// same path in place.
			PoolHelper.poolManagersByTemplatePath.TryAdd(templatePath, poolManager);
		}

		public static void AddPoolManager(PoolManagerComponent poolManager)
		{
			// Keyed by the manager's Path; if that path is already present, the existing manager
			// stays.
			PoolHelper.poolManagersByTemplatePath.TryAdd(poolManager.Path, poolManager);
		}

		public static void RemovePoolManager(PoolManagerComponent poolManager)
		{
			PoolManagerComponent poolManagerRemoved;
			// Removal is by path alone, whichever manager is stored under it.
			PoolHelper.poolManagersByTemplatePath.TryRemove(poolManager.Path, out poolManagerRemoved);
		}

		#endregion

		#region Private

		private static ConcurrentDictionary<Type, PrePoolableProperty[]> prePoolableProperties = new ConcurrentDictionary<Type, PrePoolableProperty[]>();

		private static ConcurrentDictionary<string, PoolManagerComponent> poolManagersByTemplatePath = new ConcurrentDictionary<string, PoolManagerComponent>();

		/// <summary>
		/// Pairs a member accessor with the attribute instance found on it.
		/// </summary>
		private struct PrePoolableProperty
		{
			public readonly PrePoolBaseAttribute Attribute;
			public readonly FieldOrPropertyInfo Property;

			public PrePoolableProperty(PrePoolBaseAttribute attribute, FieldOrPropertyInfo property)
			{
				this.Attribute = attribute;
				this.Property = property;
			}
		}

		#endregion
	}

	/// <summary>
	/// Performance warnings of the pre-pooling.
	/// </summary>
	internal static class PerformanceHelper
	{
		private static readonly ConcurrentDictionary<string, bool> allocations = new ConcurrentDictionary<string, bool>();

		/// <summary>
		/// Warns when that operation allocates the same template again (its memory was allocated
		/// before).
		/// </summary>
		public static void WarnIfNotFirstMemoryAllocation(string operation, string templatePath)
		{
			// Keys join operation and path, as in "PrePoolTemplateAsync:X"; TryAdd fails on a
			// repeat, which triggers the warning.
			if (!allocations.TryAdd(operation + ":" + templatePath, true))
			{
				Ixtarex.Log.Warning(operation + ": " + templatePath + " is allocated again");
			}
		}
	}
}
