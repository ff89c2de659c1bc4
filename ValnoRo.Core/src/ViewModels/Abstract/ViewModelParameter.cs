/*
 * Carries a navigation argument as JSON text. The constructor serializes any object, and
 * Deserialize reads it back as the requested type; it throws when the parameterless constructor
 * left no value.
 */
using System;
using Newtonsoft.Json;

namespace ValnoRo.Core.ViewModels.Abstract
{
    public class ViewModelParameter
    {
        public string parameter { get; private set; }

        public ViewModelParameter() { }

        public ViewModelParameter(object parameter)
        {
            this.parameter = JsonConvert.SerializeObject(parameter);
        }

        public T Deserialize<T>()
        {
            if (parameter == null)
                throw new Exception("Missing ViewModelParameter value");

            return JsonConvert.DeserializeObject<T>(parameter);
        }
    }
}
