/*
 * Builds a throwaway user data folder holding two ATM template files and one text file, and points
 * Globals.UserDataDir at it. It then creates the TypeConverter named on PrimoBotv5.ATM_Name, as
 * the property grid would. It checks that the converter offers exactly the template names without
 * their extension, as a closed list.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using NinjaTrader.Core;
using NinjaTrader.NinjaScript.Strategies;
using Xunit;

public class AtmTemplateTests
{
	[Fact]
	public void ChooserOffersExactlyTheSavedAtmTemplates()
	{
		string userDataDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
		string templates = Path.Combine(userDataDir, "templates", "AtmStrategy");
		Directory.CreateDirectory(templates);
		File.WriteAllText(Path.Combine(templates, "30 - 30 + 15 2C.xml"), "<AtmStrategy />");
		File.WriteAllText(Path.Combine(templates, "Scalp 1C.xml"), "<AtmStrategy />");
		// The .txt file checks that only .xml files become choices.
		File.WriteAllText(Path.Combine(templates, "notes.txt"), "not a template");
		Globals.UserDataDir = userDataDir;
		try
		{
			// As NinjaTrader's property grid does: the converter named on ATM_Name.
			var attribute = typeof(PrimoBotv5).GetProperty("ATM_Name").GetCustomAttribute<TypeConverterAttribute>();
			var converter = (TypeConverter)Activator.CreateInstance(Type.GetType(attribute.ConverterTypeName, true));

			// Sorting makes the comparison independent of file enumeration order.
			var names = converter.GetStandardValues(null).Cast<string>().OrderBy(name => name);
			Assert.Equal(new[] { "30 - 30 + 15 2C", "Scalp 1C" }, names);
			Assert.True(converter.GetStandardValuesSupported(null));
			Assert.True(converter.GetStandardValuesExclusive(null));
		}
		finally
		{
			// The recursive delete runs even when an assertion fails.
			Directory.Delete(userDataDir, true);
		}
	}
}
