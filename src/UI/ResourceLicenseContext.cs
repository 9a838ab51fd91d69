/*
 * Looks up a saved license key for a component type. If no resource assembly is passed and the app
 * domain names a license file, the file is resolved against the application base and opened as a
 * URI. Otherwise the entry assembly is tried first, then every other loaded, non-dynamic assembly,
 * each searched for a manifest resource named after its own file. Each stream is deserialized with
 * BinaryFormatter into an object array. Its first element must equal the upper-cased file name,
 * and its second is a Hashtable of type names to keys, matched after NormalizeTypeName strips part
 * of each name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;

namespace Janus.Windows.UI
{
    /// <summary>
    /// LicenseContext whose GetSavedLicenseKey reads keys from a license file URI or from assembly
    /// resources, not from the base context's storage.
    /// </summary>
    class JNSDD : System.ComponentModel.LicenseContext
    {
        public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly)
        {
            // Stays null whenever a resource assembly was passed in, so that case takes the
            // assembly-search branch.
            Uri uri = null;
            if (resourceAssembly == null)
            {
                string licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
                FileIOPermission fileIOPermission = new FileIOPermission(PermissionState.Unrestricted);
                // The assert is reverted in the finally block, so the elevated file permission
                // covers only the read of ApplicationBase.
                fileIOPermission.Assert();
                string applicationBase;
                try
                {
                    applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                }
                finally
                {
                    System.Security.CodeAccessPermission.RevertAssert();
                }
                if (licenseFile != null && applicationBase != null)
                {
                    // The license file is resolved relative to the application base; an absolute
                    // license file path yields that path unchanged.
                    uri = new Uri(new Uri(applicationBase), licenseFile);
                }
            }
            if (uri == null)
            {
                // The parameter is overwritten here, so the entry assembly is always searched
                // first in this branch.
                resourceAssembly = System.Reflection.Assembly.GetEntryAssembly();
                string text = null;
                if (resourceAssembly != null)
                {
                    text = this.GetKeyFromAssembly(type, resourceAssembly);
                }
                if (text != null && text.Length > 0)
                {
                    return text;
                }
                Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies)
                {
                    // Dynamic assemblies are skipped because they have no code base from which to
                    // derive a resource name.
                    if (!(assembly is AssemblyBuilder))
                    {
                        text = this.GetKeyFromAssembly(type, assembly);
                        if (text != null && text.Length > 0)
                        {
                            return text;
                        }
                    }
                }
            }
            else
            {
                // A null stream means OpenStream swallowed a failure, and the method falls through
                // to return null.
                Stream stream = OpenStream(uri);
                if (stream != null)
                {
                    string[] segments = uri.Segments;
                    string text2 = segments[segments.Length - 1];
                    // The file name is the last URI segment cut at the last occurrence of a fixed
                    // marker. If the marker is absent, LastIndexOf gives -1 and Substring throws
                    // ArgumentOutOfRangeException.
                    string fileName = text2.Substring(0, text2.LastIndexOf(bm.a("t")));
                    return this.GetKeyFromStream(type, fileName, stream);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the resource name from the assembly's file name, not its full path, plus a fixed
        /// suffix, and reads the key table from that resource.
        /// </summary>
        private string GetKeyFromAssembly(Type type, Assembly assembly)
        {
            FileIOPermission fileIOPermission = new FileIOPermission(PermissionState.Unrestricted);
            fileIOPermission.Assert();
            string result;
            try
            {
                string localPath = new Uri(assembly.EscapedCodeBase, true).LocalPath;
                localPath = new FileInfo(localPath).Name;
                Stream manifestResourceStream = assembly.GetManifestResourceStream(localPath + bm.a("t639?4)?)"));
                // The exact-name lookup is case-sensitive, so a resource whose name differs only
                // in case is found through FindResourceStream instead.
                if (manifestResourceStream == null)
                {
                    manifestResourceStream = this.FindResourceStream(assembly, localPath + bm.a("t639?4)?)"));
                }
                // The unsuffixed file name is passed on, and GetKeyFromStream upper-cases it to
                // compare with the table's stored name.
                result = this.GetKeyFromStream(type, localPath, manifestResourceStream);
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
            return result;
        }

        private string GetKeyFromStream(Type type, string fileName, Stream stream)
        {
            Hashtable hashtable = null;
            if (stream != null)
            {
                // The file name is upper-cased with the invariant culture before ReadLicenseTable
                // compares it exactly against the stored name.
                hashtable = this.ReadLicenseTable(stream, fileName.ToUpper(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (hashtable != null)
            {
                // The lookup key defaults to the type's full assembly-qualified name and is
                // replaced by the first table key whose normalized form equals the normalized type
                // name, compared case-sensitively.
                string normalizedName = NormalizeTypeName(type.AssemblyQualifiedName);
                string assemblyQualifiedName = type.AssemblyQualifiedName;
                IEnumerator enumerator = hashtable.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object current = enumerator.Current;
                    string text = current as string;
                    if (text != null)
                    {
                        text = this.NormalizeTypeName(text);
                        if (string.Compare(normalizedName, text, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            assemblyQualifiedName = (current as string);
                            break;
                        }
                    }
                }
                // A missing key makes the Hashtable indexer return null, so the method returns
                // null.
                return (string)hashtable[assemblyQualifiedName];
            }
            return null;
        }

        /// <summary>
        /// Returns the stream of the first resource whose name equals the requested one, ignoring
        /// case. When none matches, the original name is used and GetManifestResourceStream returns
        /// null.
        /// </summary>
        private Stream FindResourceStream(Assembly assembly, string name)
        {
            CompareInfo compareInfo = System.Globalization.CultureInfo.InvariantCulture.CompareInfo;
            string[] manifestResourceNames;
            manifestResourceNames = assembly.GetManifestResourceNames();
            for (int i = 0; i < manifestResourceNames.Length; i++)
            {
                string text = manifestResourceNames[i];
                if (compareInfo.Compare(text, name, System.Globalization.CompareOptions.IgnoreCase) == 0)
                {
                    name = text;
                    break;
                }
            }
            return assembly.GetManifestResourceStream(name);
        }

        private Hashtable ReadLicenseTable(Stream stream, string fileName)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // PermitOnly limits the stack to the serialization-formatter permission during
            // deserialization, and Assert grants that same permission. Both are reverted in the
            // finally block.
            new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
            new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).Assert();
            object obj;
            try
            {
                obj = binaryFormatter.Deserialize(stream);
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
                System.Security.CodeAccessPermission.RevertPermitOnly();
            }
            if (obj is Object[])
            {
                Object[] array = (Object[])obj;
                // The table is used only when the first array element is a string exactly equal to
                // the upper-cased file name; any other shape yields null.
                if (array[0] is String && ((string)array[0]) == fileName)
                {
                    return (Hashtable)array[1];
                }
            }
            return null;
        }

        /// <summary>
        /// Strips the part starting at a fixed marker. With no marker the name is returned
        /// unchanged. With no later comma, the name is cut two characters before the marker.
        /// Otherwise the span from the marker through two characters past the next comma is
        /// removed; for example, marker at 10 and comma at 20 gives num2 = 22 and Remove(10, 12).
        /// </summary>
        private string NormalizeTypeName(string typeName)
        {
            int num = typeName.IndexOf(bm.a("\f?()354g"));
            if (num == -1)
            {
                return typeName;
            }
            int num2 = typeName.IndexOf(',', num + 1);
            if (num2 == -1)
            {
                num -= 2;
                return typeName.Substring(0, num);
            }
            num2 += 2;
            return typeName.Remove(num, num2 - num);
        }

        /// <summary>
        /// Asserts unrestricted permissions only for the WebClient read and returns null on any
        /// exception, so callers treat unreadable license files as having no key.
        /// </summary>
        internal static Stream OpenStream(Uri uri)
        {
            Stream result = null;
            PermissionSet permissionSet = new PermissionSet(PermissionState.Unrestricted);
            permissionSet.Assert();
            try
            {
                result = new WebClient().OpenRead(uri.ToString());
            }
            catch (System.Exception)
            {
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
            return result;
        }
    }
}
