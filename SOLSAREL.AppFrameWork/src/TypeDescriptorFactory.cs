/*
 * Maps subject types to descriptor types and builds a descriptor through the constructor that
 * takes the subject and the context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SOLSAREL.AppFrameWork
{
    public class TypeDescriptorFactory
    {
        private Dictionary<Type, Type> registeredTypes = new Dictionary<Type, Type>();

        public void Register(Type subjectType, Type descriptorType)
        {
            // Registering the same subject type again replaces the earlier descriptor type.
            registeredTypes[subjectType] = descriptorType;
        }


        public ICustomTypeDescriptor GetDescriptor(object subject, object context)
        {
            // The lookup is keyed by the exact runtime type. An unregistered type or a missing
            // matching constructor yields null.
            if (!registeredTypes.ContainsKey(subject.GetType()))
                return null;

            var constructor = registeredTypes[subject.GetType()].GetConstructor(new Type[] { subject.GetType(), context.GetType() });
            if (constructor != null)
                return constructor.Invoke(new object[] { subject, context }) as ICustomTypeDescriptor;

            return null;
        }
    }
}
