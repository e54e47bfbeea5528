/*
 * Keeps a process-wide map from model types to the view types that display them, and builds views
 * from it. Register fills the map. CreateView and CreateViewForObject look up a model's exact type
 * and instantiate its view, preferring a constructor that takes the app context. AutoShowView
 * reads the view type's AutoShowViewAttribute. Lookup and creation are bracketed by
 * PerformanceLog.Begin and End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SOLSAREL.AppFrameWork
{
    public static class JD2ViewRegister
    {
        static Dictionary<Type, Type> viewTypes = new Dictionary<Type, Type>();
        static Dictionary<Type, Type> modelypes = new Dictionary<Type, Type>();

        public static bool IsRegistered(Type modelType)
        {
            return viewTypes.ContainsKey(modelType);
        }

        public static void Register(Type modelType, Type viewType)
        {
            // Registering the same model type again replaces the earlier view type.
            viewTypes[modelType] = viewType;
            modelypes[viewType] = modelType;
        }

        public static ModelView CreateView(Type modelType, IJD2AppContext context)
        {
            PerformanceLog.Begin();
            ModelView modelView = null;
            // Lookup is by exact type, so a model whose type only derives from a registered type
            // gets no view, and null is returned.
            if (viewTypes.ContainsKey(modelType))
            {
                modelView = CreateViewForViewType(viewTypes[modelType], context);
            }
            PerformanceLog.End();
            return modelView;
        }

        public static ModelView CreateViewForViewType(Type viewType, IJD2AppContext context)
        {
            ModelView mv;
            // A public constructor taking a single IJD2AppContext is used when present; otherwise
            // the public parameterless constructor is called. The as cast yields null if the
            // created object is not a ModelView.
            var ci = GetContextConstructor(viewType);
            if (ci!=null)
            {
                mv = ci.Invoke(new object[] { context }) as ModelView;
            }
            else
            {
                mv = Activator.CreateInstance(viewType) as ModelView;
            }
            return mv;
        }

        public static ConstructorInfo GetContextConstructor(Type viewType)
        {
            ConstructorInfo ctr = null;
            var ctrs = viewType.GetConstructors().ToList();
            foreach (var cInfo in ctrs)
            {
                var lst = cInfo.GetParameters().ToList();
                // Only a parameter of exactly IJD2AppContext matches, and the first such
                // constructor found is taken.
                if (lst.Count == 1 && lst[0].ParameterType == typeof(IJD2AppContext))
                {
                    ctr = cInfo;
                    break;
                }
            }
            return ctr;
        }

        public static bool AutoShowView(object model)
        {
            // Views show by default. Only a registered view type that itself carries
            // AutoShowViewAttribute with AutoShowView false returns false; inherited attributes
            // are not searched, and unregistered models also return true.
            bool autoShow = true;
            Type viewType;
            viewTypes.TryGetValue(model.GetType(), out viewType);
            if (viewType != null)
            {
                var aif = viewType.GetCustomAttributes(false).FirstOrDefault(i => i is AutoShowViewAttribute) as AutoShowViewAttribute;
                if (aif!=null && aif.AutoShowView==false)
                {
                    autoShow = false;
                }
            }
            return autoShow;
        }

        public static ModelView CreateViewForObject(object model, IJD2AppContext context)
        {
            PerformanceLog.Begin();
            var mv = CreateView(model.GetType(), context);
            PerformanceLog.End();
            return mv;
        }

    }
}
