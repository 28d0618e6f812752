using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Makes one instance of its prefab beneath itself on first request. Values kept here for the
/// instance's properties marked SerializeProperty are set on it when it is made.
/// </summary>
public class Instantiator : MonoBehaviour
{
    [SerializeField] private GameObject prefab;
    [SerializeField] private List<PropertyValue> propertyValues = new List<PropertyValue>();

    private GameObject instance;

    public T GetInstance<T>()
    {
        if (instance == null)
        {
            instance = Instantiate(prefab);
            instance.transform.SetParent(transform, false);
            SetProperties();
        }
        return instance.GetComponent<T>();
    }

    private void SetProperties()
    {
        var components = instance.GetComponents<MonoBehaviour>();
        for (int i = 0; i < components.Length; i++)
        {
            var component = components[i];
            var properties = component.GetType().GetProperties();
            for (int j = 0; j < properties.Length; j++)
            {
                var property = properties[j];
                if (property.GetCustomAttribute<SerializePropertyAttribute>() == null)
                {
                    continue;
                }
                var value = propertyValues.Find((v) => v.name == property.Name);
                if (value != null)
                {
                    property.SetValue(component, value.value);
                }
            }
        }
    }

    /// <summary>
    /// A property value kept for the instance.
    /// </summary>
    [Serializable]
    public class PropertyValue
    {
        public string name;
        public object value;
    }

    /// <summary>
    /// Marks a property whose value the Instantiator keeps and sets on its instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializePropertyAttribute : Attribute
    {
    }
}
