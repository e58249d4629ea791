/*
 * Builds dependency-injection bindings for UI windows from a JSON array of records. Each record
 * names a window class, a model class, a presenter class, a view prefab path and an optional model
 * argument. The constructor loads and validates the records into a table keyed by window type.
 * bindWindows, run by the container's injection step, registers each window type with a model and
 * a presenter bound only for that window, plus one shared view factory. When a window is resolved,
 * createView looks up the window type being injected into and instantiates that entry's prefab
 * through the resource manager.
 */
using System;
using System.Collections.Generic;
using Zenject;
using externalLib;

namespace Engine
{
	///<summary>Store information about binding window classes of UI</summary>
	/**
	 * Read json config file, which contains info for bindings:
	 *   Window + Model + Presenter + ViewType(name of prefab with View)
	 *   Every info record describes binding of them.
	 */
	public class UIBinder
	{
		//data of UI-binding
		private class BindingDesc
		{
			/// <summary>
			/// Holds the resolved model and presenter types and the prefab path for one window
			/// type; modelArgument stays null or empty when the record omits it.
			/// </summary>
			public Type model;
			public Type presenter;
			public string viewPrefabPath;
			public string modelArgument;
		}

		//Json structure for parse configs
		private class BindConfigRecord
		{
			/// <summary>
			/// Field names must match the JSON keys; the type-name strings are turned into types by
			/// ReflectionHelper.findType in createBindings.
			/// </summary>
			public string windowType;
			public string modelType;
			public string modelArgument; //optional
			public string presenterType;
			public string viewPrefabPath;
		}
		
		/// <summary>
		/// Filled once in the constructor and read by bindWindows and createView.
		/// </summary>
		private Dictionary<Type, BindingDesc> _bindings;
		private List<Type> _allWindowTypes;
		private IResourceManager _resourceManager;
		private DiContainer _container;

		
		public UIBinder(string configName, IResourceManager resourceManager, DiContainer container)
		{
			_resourceManager = resourceManager;
			_container = container;

			// bindWindows and createView need the table before they run, so the config is parsed
			// and validated here in the constructor.
			BindConfigRecord[] config = Utils.loadObjectFromJson<BindConfigRecord[]>(configName, resourceManager);
			createBindings(config);
		}

		//call it once to create bindings
		[Inject]
		public void bindWindows()
		{
			// A single transient factory serves views for every window type: the container calls
			// createView each time a window needs an IWindowView.
			FromBinderGeneric<IWindowView> viewBinder = _container.Bind<IWindowView>();
			viewBinder.FromMethod(context => createView(context)).AsTransient();
			
			foreach(var pair in _bindings)
			{
				Type windowType = pair.Key; //Window class
				Type modelType = pair.Value.model;
				// WhenInjectedInto below limits each presenter and model binding to its own window
				// type, so many IWindowPresenter and IWindowModel bindings can coexist without
				// ambiguity.
				Type presenterType = pair.Value.presenter;
				
				//bind window
				_container.Bind(windowType).AsTransient();

				//Presenting
				_container.Bind<IWindowPresenter>().To(presenterType).AsTransient().WhenInjectedInto(windowType);

				//Model
				if( String.IsNullOrEmpty(pair.Value.modelArgument) )
				{
					_container.Bind<IWindowModel>().To(modelType).AsTransient().WhenInjectedInto(windowType);
				}
				else
				{
					// WithArguments supplies the config string as an extra constructor argument of
					// the model; for example, a record with modelArgument "shop" gets a model
					// built with that string.
					_container.Bind<IWindowModel>()
						.To(modelType)
						.AsTransient()
						.WithArguments(pair.Value.modelArgument)
						.WhenInjectedInto(windowType);

				}
			}
		}

		public List<Type> getAllWindowTypes()
		{
			return _allWindowTypes;
		}


		private IWindowView createView(InjectContext context)
		{
			BindingDesc desc;

			// context.ObjectType is the type receiving the view, that is, the window being built;
			// a type without an entry gets null instead of a view.
			if( _bindings.TryGetValue(context.ObjectType, out desc) )
				return _resourceManager.createInstanceAndGetComponent<IWindowView>(desc.viewPrefabPath);
			else 
				return null;

		}

		private void createBindings(BindConfigRecord[] config)
		{
			int n = config.Length;
			_bindings = new Dictionary<Type, BindingDesc>( n );
			_allWindowTypes = new List<Type>(n);
			
			for(int i=0; i<n; i++)
			{
				BindConfigRecord item = config[i];
				
				BindingDesc desc = new BindingDesc();
				// All three names are resolved before any check, so the exception names the first
				// missing one in the order model, presenter, window, together with its record
				// index.
				desc.model = ReflectionHelper.findType(item.modelType);
				desc.presenter = ReflectionHelper.findType(item.presenterType);
				desc.viewPrefabPath = item.viewPrefabPath;
				desc.modelArgument = item.modelArgument;

				Type windowType = ReflectionHelper.findType(item.windowType);

				if (desc.model == null)
				{
					throw new ArgumentException(String.Format("class not found: name={0}, bindingIndex={1}",
					                                          item.modelType, i));
				}

				if (desc.presenter == null)
				{
					throw new ArgumentException(String.Format("class not found: name={0}, bindingIndex={1}",
					                                          item.presenterType, i));
				}

				if (windowType == null)
				{
					throw new ArgumentException(String.Format("class not found: name={0}, bindingIndex={1}",
					                                          item.windowType, i));
				}


				// Dictionary.Add throws ArgumentException if two records name the same window
				// type, so window types must be unique in the config.
				_bindings.Add(windowType, desc);
				_allWindowTypes.Add(windowType);
			}

		} //createBindings

	} //UIBinder
}
