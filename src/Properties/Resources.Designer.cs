using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace PLUSManaged.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManagerInstance
        {
            get
            {
                if (object.Equals(resourceMan, null))
                {
                    resourceMan = new System.Resources.ResourceManager(StringResources.LookupString(36896), typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ResourceText88 => ResourceManagerInstance.GetString(StringResources.LookupString(36868), resourceCulture);

        internal static string ResourceText89 => ResourceManagerInstance.GetString(StringResources.LookupString(37039), resourceCulture);

        internal static string ResourceText90 => ResourceManagerInstance.GetString(StringResources.LookupString(37065), resourceCulture);

        internal static string ResourceText91 => ResourceManagerInstance.GetString(StringResources.LookupString(37223), resourceCulture);
    }
}
