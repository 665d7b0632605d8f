// Stand-in for the Remote Settings component of Unity Analytics: set on a scene object, it fills the named public
// fields of its target from the remote keys of the same name each time RemoteSettings.Updated is raised. A key that
// the remote values lack leaves its field as it is. It subscribes in its Start, so it is put before the target.
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class RemoteSettingsComponent : MonoBehaviour
    {
        public Component target;
        public string[] fields;

        private void Start()
        {
            RemoteSettings.Updated += apply;
        }

        private void apply()
        {
            foreach (string name in fields)
            {
                if (RemoteSettings.HasKey(name))
                {
                    FieldInfo field = target.GetType().GetField(name);
                    field.SetValue(target, Convert.ChangeType(RemoteSettings.GetString(name), field.FieldType, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
