/*
 * Checks that the window named by StartupUri in the shipped App.xaml is compiled into the
 * assembly. The URI is turned into the .baml key WPF stores, and every key in JalbeFen.g.resources
 * is scanned for it.
 */
using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Xml.Linq;
using JalbeFen.Tools;
using Xunit;

namespace JalbeFen.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartupUriNamesACompiledWindow()
        {
            string startupUri = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "shipped", "App.xaml")).Root.Attribute("StartupUri").Value;
            // WPF stores these keys in lower case, so a URI such as Win.xaml is looked up as
            // win.baml.
            string baml = Path.ChangeExtension(startupUri, ".baml").ToLowerInvariant();

            using (Stream stream = typeof(GlobalData).Assembly.GetManifestResourceStream("JalbeFen.g.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
            {
                bool found = false;
                IDictionaryEnumerator entries = reader.GetEnumerator();
                while (entries.MoveNext())
                {
                    found |= (string)entries.Key == baml;
                }
                Assert.True(found, baml + " is not in JalbeFen.g.resources");
            }
        }
    }
}
