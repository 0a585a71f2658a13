/*
 * Maps the exact runtime type of a source error to a converter type. For a mapped type it creates
 * a new converter instance on each call, and it returns null when no mapping exists.
 */
using System;
using System.Collections.Generic;
using PSI;

namespace IAStorViewModel.Errors
{
    public static class ErrorConverterFactory
    {
        private static Dictionary<Type, Type> converterTypesDictionary = new Dictionary<Type, Type> { { typeof(MwError), typeof(MwErrorConverter) } };
        public static IErrorConverter GetConverterFromObject(object sourceValue)
        {
            // The lookup uses the exact type, so a subclass of a mapped type finds no converter.
            Type key = sourceValue.GetType();
            Type targetConverterType = ErrorConverterFactory.converterTypesDictionary.ContainsKey(key) ? ErrorConverterFactory.converterTypesDictionary[key] : null;
            if (targetConverterType != null)
            {
                return (IErrorConverter)Activator.CreateInstance(targetConverterType);
            }
            return null;
        }
    }
}
