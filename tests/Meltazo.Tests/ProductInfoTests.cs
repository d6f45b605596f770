using System;
using System.IO;
using Meltazo;
using Xunit;

namespace Meltazo.Tests
{
    public class ProductInfoTests
    {
        private const string U2GUID = "E7D71418-3AF6-4848-8803-2082AC65E82A";

        [Fact]
        public void ShippedProductFileNamesTheOmni()
        {
            // LoadProductInfo reads this key of <exe>.dat, and the test host is not Meltazo.exe, so the
            // read is checked here.
            string productFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Meltazo.dat");
            // The key is read from the Settings section. Under General the same key gives the ""
            // default, so the section matters.
            Assert.Equal(U2GUID, Util.GetIniFileString(productFile, "Settings", "6B18CF79-E415-44AF-A908-3641FB1A314E", ""));
            Assert.Equal("", Util.GetIniFileString(productFile, "General", "6B18CF79-E415-44AF-A908-3641FB1A314E", ""));
        }
    }
}
