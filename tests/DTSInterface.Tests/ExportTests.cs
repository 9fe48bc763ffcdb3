using Xunit;

namespace DTSInterface.Tests
{
    public class ExportTests
    {
        [Fact]
        public void TDefStoreCopiesTheStoresIntoItsLocalTable()
        {
            Databases.NewLocalFile();
            Databases.ServerTable("hq_store", "buyer_id varchar(20), store varchar(20), st_name varchar(255)",
                new object[] { "B01", "S01", "North shop" }, new object[] { "B02", "S02", "South shop" });

            Assert.Empty(Databases.Boxes(() => new TDefStore().DoExport("TDefStore", "select buyer_id, store, st_name from hq_store order by store")));

            Assert.Equal(new[] { new object[] { "B01", "S01", "North shop" }, new object[] { "B02", "S02", "South shop" } }, Databases.LocalRows("TDefStore"));
        }
    }
}
