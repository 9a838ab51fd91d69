using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;

namespace Janus.Windows.ExplorerBar
{
	internal class RuntimeLicenseContext : LicenseContext
	{
		public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly)
		{
			Uri uri = null;
			if (resourceAssembly == null)
			{
				string licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
				FileIOPermission fileIOPermission = new FileIOPermission(PermissionState.Unrestricted);
				fileIOPermission.Assert();
				string applicationBase;
				try
				{
					applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
				}
				finally
				{
					FileIOPermission.RevertAssert();
				}
				if (licenseFile != null && applicationBase != null)
				{
					uri = new Uri(new Uri(applicationBase), licenseFile);
				}
			}
			string result;
			if (uri == null)
			{
				resourceAssembly = Assembly.GetEntryAssembly();
				string text = null;
				if (resourceAssembly != null)
				{
					text = this.GetKeyFromAssembly(type, resourceAssembly);
				}
				if (text != null && text.Length > 0)
				{
					result = text;
				}
				else
				{
					Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
					for (int i = 0; i < assemblies.Length; i++)
					{
						Assembly assembly = assemblies[i];
						if (!(assembly is AssemblyBuilder))
						{
							text = this.GetKeyFromAssembly(type, assembly);
							if (text != null && text.Length > 0)
							{
								result = text;
								return result;
							}
						}
					}
					result = null;
				}
			}
			else
			{
				Stream stream = RuntimeLicenseContext.OpenLicenseStream(uri);
				if (stream != null)
				{
					string[] segments = uri.Segments;
					string text2 = segments[segments.Length - 1];
					string resourceName = text2.Substring(0, text2.LastIndexOf(bh.a("t")));
					result = this.GetKeyFromStream(type, resourceName, stream);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		private string GetKeyFromAssembly(Type type, Assembly assembly)
		{
			FileIOPermission fileIOPermission = new FileIOPermission(PermissionState.Unrestricted);
			fileIOPermission.Assert();
			string result;
			try
			{
				string text = new Uri(assembly.EscapedCodeBase, true).LocalPath;
				text = new FileInfo(text).Name;
				Stream stream = assembly.GetManifestResourceStream(text + bh.a("t639?4)?)"));
				if (stream == null)
				{
					stream = this.FindResourceStream(assembly, text + bh.a("t639?4)?)"));
				}
				result = this.GetKeyFromStream(type, text, stream);
			}
			finally
			{
				FileIOPermission.RevertAssert();
			}
			return result;
		}

		private string GetKeyFromStream(Type type, string resourceName, Stream stream)
		{
			Hashtable hashtable = null;
			if (stream != null)
			{
				hashtable = this.ReadLicenses(stream, resourceName.ToUpper(CultureInfo.InvariantCulture));
			}
			string result;
			if (hashtable != null)
			{
				string text = this.NormalizeTypeName(type.AssemblyQualifiedName);
				string text2 = type.AssemblyQualifiedName;
				foreach (object current in hashtable.Keys)
				{
					string text3 = current as string;
					if (text3 != null)
					{
						text3 = this.NormalizeTypeName(text3);
						if (string.Compare(text, text3, false, CultureInfo.InvariantCulture) == 0)
						{
							text2 = (current as string);
							break;
						}
					}
				}
				result = (string) hashtable[text2];
			}
			else
			{
				result = null;
			}
			return result;
		}

		private Stream FindResourceStream(Assembly assembly, string resourceName)
		{
			CompareInfo compareInfo = CultureInfo.InvariantCulture.CompareInfo;
			string[] manifestResourceNames = assembly.GetManifestResourceNames();
			for (int i = 0; i < manifestResourceNames.Length; i++)
			{
				string text = manifestResourceNames[i];
				if (compareInfo.Compare(text, resourceName, CompareOptions.IgnoreCase) == 0)
				{
					resourceName = text;
					break;
				}
			}
			return assembly.GetManifestResourceStream(resourceName);
		}

		private Hashtable ReadLicenses(Stream stream, string resourceName)
		{
			IFormatter formatter = new BinaryFormatter();
			SecurityPermission securityPermission = new SecurityPermission(SecurityPermissionFlag.SerializationFormatter);
			securityPermission.Assert();
			object obj;
			try
			{
				obj = formatter.Deserialize(stream);
			}
			finally
			{
				SecurityPermission.RevertAssert();
			}
			Hashtable result;
			if (obj is object[])
			{
				object[] array = (object[]) obj;
				if (array[0] is string && (string) array[0] == resourceName)
				{
					result = (Hashtable) array[1];
				}
				else
				{
					result = null;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		private string NormalizeTypeName(string typeName)
		{
			int num = typeName.IndexOf(bh.a("\u000C?()354g"));
			string result;
			if (num == -1)
			{
				result = typeName;
			}
			else
			{
				int num2 = typeName.IndexOf(',', num + 1);
				if (num2 == -1)
				{
					num -= 2;
					result = typeName.Substring(0, num);
				}
				else
				{
					num2 += 2;
					result = typeName.Remove(num, num2 - num);
				}
			}
			return result;
		}

		internal static Stream OpenLicenseStream(Uri uri)
		{
			Stream result = null;
			PermissionSet permissionSet = new PermissionSet(PermissionState.Unrestricted);
			permissionSet.Assert();
			try
			{
				WebClient webClient = new WebClient();
				result = webClient.OpenRead(uri.ToString());
			}
			catch (Exception)
			{
			}
			finally
			{
				PermissionSet.RevertAssert();
			}
			return result;
		}
	}
}
