/*
 * Carries a value back when a view model closes, stored as JSON text. Deserialize turns it into
 * the caller's chosen type and throws when no value was stored.
 */
using System;
using Newtonsoft.Json;

namespace ValnoRo.Core.ViewModels.Abstract
{
    public class ViewModelResult
    {
        public string parameter { get; private set; }

        public ViewModelResult() { }

        public ViewModelResult(object parameter)
        {
            this.parameter = JsonConvert.SerializeObject(parameter);
        }

        public T Deserialize<T>()
        {
            if (parameter == null)
                throw new Exception("Missing ViewModelResult value");

            return JsonConvert.DeserializeObject<T>(parameter);
        }
    }
}
