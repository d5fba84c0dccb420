/*
 * Supplies localized message text from an embedded resource manifest, with a fallback text for
 * each message. A ResourceManager is created on first use from ResourceType and kept in a static
 * field. GetStringOrDefault asks it for a key and substitutes the supplied default when the lookup
 * only echoes the key back. The numbered ResourceText properties pair a key with a default, both
 * fetched from StringResources, and resolve them again on every read. The Format helpers fill
 * placeholders in a resolved message, either with string.Format or, when UsingResourceKeys is
 * true, by joining the raw text and the arguments.
 */
using System.Resources;

internal static class SecurityStrings
{
    private const string _resourceName = "FxResources.com.garravan.Client.Encryption.Cryptography.Xml.SR";

    /// <summary>
    /// This cached manager is shared by all lookups and stays null until the ResourceManager getter
    /// first runs. There is no lock, so two threads arriving together may each create an instance,
    /// and one of them is left in the field.
    /// </summary>
    private static System.Resources.ResourceManager s_resourceManager;

    /// <summary>
    /// Every lookup in GetStringOrDefault goes through this getter.
    /// </summary>
    private static ResourceManager ResourceManager
    {
        get
        {
            // Reading the field once into a local keeps the null check and the returned value on
            // the same reference, even if another thread writes the field in between.
            ResourceManager resourceManager = s_resourceManager;
            if (resourceManager == null)
            {
                // The Type-based constructor takes its base name from the type's full name and
                // searches that type's assembly, so the manifest must be embedded under that name.
                resourceManager = (s_resourceManager = new System.Resources.ResourceManager(ResourceType));
            }
            return resourceManager;
        }
    }

    /// <summary>
    /// This always returns false, so every Format helper returns string.Format output. The
    /// string.Join branches run only if this method returns true.
    /// </summary>
    private static bool UsingResourceKeys()
    {
        return false;
    }

    internal static string GetStringOrDefault(string resourceKey, string defaultString)
    {
        // The value stays null when the manifest can't be found, because the catch below swallows
        // MissingManifestResourceException. In that case the default is not used and null is
        // returned. A key that is absent from a manifest that was found also makes GetString
        // return null.
        string @string = null;
        try
        {
            // Other exceptions, such as ArgumentNullException from a null key, are not caught and
            // reach the caller.
            @string = ResourceManager.GetString(resourceKey);
        }
        catch (MissingManifestResourceException)
        {
        }
        // The default replaces the result only when the lookup returned exactly the key text,
        // compared ordinally. For key "X1" with default "Fallback", a lookup result of "X1" gives
        // "Fallback", a result of "Y" gives "Y", and null gives null. A null default leaves the
        // lookup result as it is.
        if (defaultString != null && resourceKey.Equals(@string, System.StringComparison.Ordinal))
        {
            return defaultString;
        }
        return @string;
    }

    /// <summary>
    /// A null args array returns the format text untouched, placeholders included. Otherwise
    /// string.Format needs every placeholder index to be below args.Length or it throws
    /// FormatException. For example, "{0} of {1}" with 3 and 7 gives "3 of 7".
    /// </summary>
    internal static string FormatWithArgs(string resourceFormat, params object[] args)
    {
        if (args != null)
        {
            if (UsingResourceKeys())
            {
                // This appends all arguments, joined by the looked-up separator, directly after
                // the unformatted text, and leaves the placeholders in place.
                return resourceFormat + string.Join(StringResources.LookupString(36909), args);
            }
            return string.Format(resourceFormat, args);
        }
        return resourceFormat;
    }

    internal static string FormatOne(string resourceFormat, object p1)
    {
        if (UsingResourceKeys())
        {
            // Unlike FormatWithArgs, this puts the separator between the format text and the
            // argument too, because both go into the same Join. A null p1 becomes an empty string
            // here.
            return string.Join(StringResources.LookupString(36865), resourceFormat, p1);
        }
        // A format with no placeholder returns the text unchanged and ignores p1. A placeholder
        // such as {1} throws FormatException because only index 0 exists.
        return string.Format(resourceFormat, p1);
    }

    internal static string FormatTwo(string resourceFormat, object p1, object p2)
    {
        if (UsingResourceKeys())
        {
            return string.Join(StringResources.LookupString(37036), resourceFormat, p1, p2);
        }
        // Indexes 0 and 1 are valid here. For example, "{1}/{0}" with "a" and "b" gives "b/a".
        return string.Format(resourceFormat, p1, p2);
    }

    internal static string FormatThree(string resourceFormat, object p1, object p2, object p3)
    {
        if (UsingResourceKeys())
        {
            return string.Join(StringResources.LookupString(37243), resourceFormat, p1, p2, p3);
        }
        // Indexes 0 to 2 are valid, and a null argument is formatted as an empty string.
        return string.Format(resourceFormat, p1, p2, p3);
    }

    /// <summary>
    /// Each ResourceText property resolves both its key and its default through StringResources and
    /// then GetStringOrDefault on every read. Nothing is cached here, and the value follows the
    /// current UI culture of the calling thread at the moment of access.
    /// </summary>
    internal static string ResourceText01 => GetStringOrDefault(StringResources.LookupString(37246), StringResources.LookupString(37369));

    internal static string ResourceText02 => GetStringOrDefault(StringResources.LookupString(37398), StringResources.LookupString(37500));

    internal static string ResourceText03 => GetStringOrDefault(StringResources.LookupString(37468), StringResources.LookupString(37447));

    internal static string ResourceText04 => GetStringOrDefault(StringResources.LookupString(37597), StringResources.LookupString(37680));

    internal static string ResourceText05 => GetStringOrDefault(StringResources.LookupString(37656), StringResources.LookupString(37750));

    internal static string ResourceText06 => GetStringOrDefault(StringResources.LookupString(37787), StringResources.LookupString(37878));

    internal static string ResourceText07 => GetStringOrDefault(StringResources.LookupString(37838), StringResources.LookupString(37925));

    internal static string ResourceText08 => GetStringOrDefault(StringResources.LookupString(37976), StringResources.LookupString(38074));

    internal static string ResourceText09 => GetStringOrDefault(StringResources.LookupString(38040), StringResources.LookupString(38142));

    internal static string ResourceText10 => GetStringOrDefault(StringResources.LookupString(38199), StringResources.LookupString(38156));

    internal static string ResourceText11 => GetStringOrDefault(StringResources.LookupString(38214), StringResources.LookupString(38394));

    internal static string ResourceText12 => GetStringOrDefault(StringResources.LookupString(38343), StringResources.LookupString(38439));

    internal static string ResourceText13 => GetStringOrDefault(StringResources.LookupString(38414), StringResources.LookupString(38489));

    internal static string ResourceText14 => GetStringOrDefault(StringResources.LookupString(38576), StringResources.LookupString(38544));

    internal static string ResourceText15 => GetStringOrDefault(StringResources.LookupString(38639), StringResources.LookupString(38593));

    internal static string ResourceText16 => GetStringOrDefault(StringResources.LookupString(38702), StringResources.LookupString(38662));

    internal static string ResourceText17 => GetStringOrDefault(StringResources.LookupString(38825), StringResources.LookupString(38786));

    internal static string ResourceText18 => GetStringOrDefault(StringResources.LookupString(38972), StringResources.LookupString(38923));

    internal static string ResourceText19 => GetStringOrDefault(StringResources.LookupString(39009), StringResources.LookupString(38978));

    internal static string ResourceText20 => GetStringOrDefault(StringResources.LookupString(39048), StringResources.LookupString(39159));

    internal static string ResourceText21 => GetStringOrDefault(StringResources.LookupString(39202), StringResources.LookupString(39169));

    internal static string ResourceText22 => GetStringOrDefault(StringResources.LookupString(39276), StringResources.LookupString(39246));

    internal static string ResourceText23 => GetStringOrDefault(StringResources.LookupString(39332), StringResources.LookupString(39303));

    internal static string ResourceText24 => GetStringOrDefault(StringResources.LookupString(39397), StringResources.LookupString(39483));

    internal static string ResourceText25 => GetStringOrDefault(StringResources.LookupString(39442), StringResources.LookupString(39528));

    internal static string ResourceText26 => GetStringOrDefault(StringResources.LookupString(39503), StringResources.LookupString(39571));

    internal static string ResourceText27 => GetStringOrDefault(StringResources.LookupString(39643), StringResources.LookupString(39733));

    internal static string ResourceText28 => GetStringOrDefault(StringResources.LookupString(39681), StringResources.LookupString(39768));

    internal static string ResourceText29 => GetStringOrDefault(StringResources.LookupString(39832), StringResources.LookupString(39926));

    internal static string ResourceText30 => GetStringOrDefault(StringResources.LookupString(39956), StringResources.LookupString(40119));

    internal static string ResourceText31 => GetStringOrDefault(StringResources.LookupString(40167), StringResources.LookupString(40243));

    internal static string ResourceText32 => GetStringOrDefault(StringResources.LookupString(40205), StringResources.LookupString(40294));

    internal static string ResourceText33 => GetStringOrDefault(StringResources.LookupString(40262), StringResources.LookupString(40350));

    internal static string ResourceText34 => GetStringOrDefault(StringResources.LookupString(40435), StringResources.LookupString(40407));

    internal static string ResourceText35 => GetStringOrDefault(StringResources.LookupString(40488), StringResources.LookupString(40553));

    internal static string ResourceText36 => GetStringOrDefault(StringResources.LookupString(40632), StringResources.LookupString(40605));

    internal static string ResourceText37 => GetStringOrDefault(StringResources.LookupString(40678), StringResources.LookupString(40760));

    internal static string ResourceText38 => GetStringOrDefault(StringResources.LookupString(40720), StringResources.LookupString(40816));

    internal static string ResourceText39 => GetStringOrDefault(StringResources.LookupString(40795), StringResources.LookupString(40892));

    internal static string ResourceText40 => GetStringOrDefault(StringResources.LookupString(40849), StringResources.LookupString(40958));

    /// <summary>
    /// This returns null instead of its default when the manifest is missing, like the properties
    /// above. Passing such a null result to a Format helper as resourceFormat makes string.Format
    /// throw ArgumentNullException.
    /// </summary>
    internal static string ResourceText41 => GetStringOrDefault(StringResources.LookupString(32825), StringResources.LookupString(32797));

    internal static string ResourceText42 => GetStringOrDefault(StringResources.LookupString(32880), StringResources.LookupString(32842));

    internal static string ResourceText43 => GetStringOrDefault(StringResources.LookupString(32949), StringResources.LookupString(32904));

    internal static string ResourceText44 => GetStringOrDefault(StringResources.LookupString(33009), StringResources.LookupString(32981));

    internal static string ResourceText45 => GetStringOrDefault(StringResources.LookupString(33087), StringResources.LookupString(33033));

    internal static string ResourceText46 => GetStringOrDefault(StringResources.LookupString(33130), StringResources.LookupString(33108));

    internal static string ResourceText47 => GetStringOrDefault(StringResources.LookupString(33188), StringResources.LookupString(33160));

    internal static string ResourceText48 => GetStringOrDefault(StringResources.LookupString(33279), StringResources.LookupString(33241));

    internal static string ResourceText49 => GetStringOrDefault(StringResources.LookupString(33335), StringResources.LookupString(33301));

    internal static string ResourceText50 => GetStringOrDefault(StringResources.LookupString(33398), StringResources.LookupString(33365));

    internal static string ResourceText51 => GetStringOrDefault(StringResources.LookupString(33463), StringResources.LookupString(33434));

    internal static string ResourceText52 => GetStringOrDefault(StringResources.LookupString(33509), StringResources.LookupString(33474));

    internal static string ResourceText53 => GetStringOrDefault(StringResources.LookupString(33543), StringResources.LookupString(33647));

    internal static string ResourceText54 => GetStringOrDefault(StringResources.LookupString(33721), StringResources.LookupString(33710));

    internal static string ResourceText55 => GetStringOrDefault(StringResources.LookupString(33681), StringResources.LookupString(33786));

    internal static string ResourceText56 => GetStringOrDefault(StringResources.LookupString(33852), StringResources.LookupString(33824));

    internal static string ResourceText57 => GetStringOrDefault(StringResources.LookupString(33904), StringResources.LookupString(33887));

    internal static string ResourceText58 => GetStringOrDefault(StringResources.LookupString(33963), StringResources.LookupString(34042));

    internal static string ResourceText59 => GetStringOrDefault(StringResources.LookupString(34014), StringResources.LookupString(33989));

    internal static string ResourceText60 => GetStringOrDefault(StringResources.LookupString(34049), StringResources.LookupString(34156));

    internal static string ResourceText61 => GetStringOrDefault(StringResources.LookupString(34112), StringResources.LookupString(34217));

    internal static string ResourceText62 => GetStringOrDefault(StringResources.LookupString(34186), StringResources.LookupString(34288));

    internal static string ResourceText63 => GetStringOrDefault(StringResources.LookupString(34275), StringResources.LookupString(34261));

    internal static string ResourceText64 => GetStringOrDefault(StringResources.LookupString(34424), StringResources.LookupString(34411));

    internal static string ResourceText65 => GetStringOrDefault(StringResources.LookupString(34372), StringResources.LookupString(34487));

    internal static string ResourceText66 => GetStringOrDefault(StringResources.LookupString(34432), StringResources.LookupString(34550));

    internal static string ResourceText67 => GetStringOrDefault(StringResources.LookupString(34678), StringResources.LookupString(34662));

    internal static string ResourceText68 => GetStringOrDefault(StringResources.LookupString(34732), StringResources.LookupString(34705));

    internal static string ResourceText69 => GetStringOrDefault(StringResources.LookupString(34873), StringResources.LookupString(34842));

    internal static string ResourceText70 => GetStringOrDefault(StringResources.LookupString(34942), StringResources.LookupString(34911));

    internal static string ResourceText71 => GetStringOrDefault(StringResources.LookupString(35070), StringResources.LookupString(35053));

    internal static string ResourceText72 => GetStringOrDefault(StringResources.LookupString(35132), StringResources.LookupString(35107));

    internal static string ResourceText73 => GetStringOrDefault(StringResources.LookupString(35197), StringResources.LookupString(35167));

    internal static string ResourceText74 => GetStringOrDefault(StringResources.LookupString(35146), StringResources.LookupString(35244));

    internal static string ResourceText75 => GetStringOrDefault(StringResources.LookupString(35239), StringResources.LookupString(35320));

    internal static string ResourceText76 => GetStringOrDefault(StringResources.LookupString(35296), StringResources.LookupString(35268));

    internal static string ResourceText77 => GetStringOrDefault(StringResources.LookupString(35360), StringResources.LookupString(35349));

    internal static string ResourceText78 => GetStringOrDefault(StringResources.LookupString(35425), StringResources.LookupString(35414));

    internal static string ResourceText79 => GetStringOrDefault(StringResources.LookupString(35489), StringResources.LookupString(35459));

    internal static string ResourceText80 => GetStringOrDefault(StringResources.LookupString(35549), StringResources.LookupString(35634));

    internal static string ResourceText81 => GetStringOrDefault(StringResources.LookupString(35584), StringResources.LookupString(35700));

    internal static string ResourceText82 => GetStringOrDefault(StringResources.LookupString(35775), StringResources.LookupString(35742));

    internal static string ResourceText83 => GetStringOrDefault(StringResources.LookupString(35867), StringResources.LookupString(35844));

    internal static string ResourceText84 => GetStringOrDefault(StringResources.LookupString(35913), StringResources.LookupString(36028));

    internal static string ResourceText85 => GetStringOrDefault(StringResources.LookupString(35985), StringResources.LookupString(35971));

    internal static string ResourceText86 => GetStringOrDefault(StringResources.LookupString(36078), StringResources.LookupString(36046));

    internal static string ResourceText87 => GetStringOrDefault(StringResources.LookupString(36185), StringResources.LookupString(36163));

    /// <summary>
    /// This gives the type whose full name and assembly the ResourceManager getter uses to find the
    /// manifest. Changing it points every lookup in this class at a different resource set.
    /// </summary>
    internal static System.Type ResourceType => typeof(c);
}
