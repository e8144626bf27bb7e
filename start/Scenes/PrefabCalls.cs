using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    // A button's onClick call as a prefab file stores it (target component and public method): every copy that
    // Instantiate makes calls its own target, as Unity's persistent listeners do.
    public class PersistentClick : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Component _target;
        [SerializeField] private string _method;

        public static void Wire(Button button, Component target, string method)
        {
            var click = button.gameObject.AddComponent<PersistentClick>();
            click._button = button;
            click._target = target;
            click._method = method;
        }

        private void Awake()
        {
            MethodInfo method = _target.GetType().GetMethod(_method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null)
                                ?? throw new MissingMethodException(_target.GetType().Name, _method);
            var call = (Action)Delegate.CreateDelegate(typeof(Action), _target, method);
            _button.onClick.AddListener(() => call());
        }
    }

    // Names each copy that Instantiate makes by its place among its siblings ("ScenarioEntry_0", "ScenarioEntry_1"),
    // so that the player can click it by name.
    public class SiblingName : MonoBehaviour
    {
        [SerializeField] private string _baseName;

        public static void Add(GameObject prefab)
        {
            prefab.AddComponent<SiblingName>()._baseName = prefab.name;
        }

        private void Awake()
        {
            gameObject.name = $"{_baseName}_{transform.GetSiblingIndex()}";
        }
    }
}
