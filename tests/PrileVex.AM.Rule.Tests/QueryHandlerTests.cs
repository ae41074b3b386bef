/*
 * Runs the three catalog handlers and two query handlers against the shared store and checks that
 * each lists only the ids of its own kind. The kind strings pick a handler through two factory
 * helpers. The save test files a new top catalog through one handler, checks its visibility
 * through fresh handlers of every kind, and deletes it again in finally.
 */
using System;
using System.Linq;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.CommonModule.Controller.Interface;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    public class QueryHandlerTests
    {
        /// <summary>
        /// Any string other than PZ or KMHZ gets the MXZ handler, so a misspelt kind would quietly
        /// test MXZ.
        /// </summary>
        private static ICatalogHandler NewCatalogHandler(string kind)
        {
            switch (kind)
            {
                case "PZ":
                    return new PZCatalogHandler();
                case "KMHZ":
                    return new KMHZCatalogHandler();
                default:
                    return new MXZCatalogHandler();
            }
        }

        private static IQueryHandler NewQueryHandler(string kind)
        {
            // Only KMHZ gets its own query handler; every other kind, PZ included, falls to MXZ.
            return kind == "KMHZ" ? (IQueryHandler)new KMHZQueryHandler() : new MXZQueryHandler();
        }

        [Theory]
        [InlineData("PZ", "AC01,AC02,AC03")]
        [InlineData("KMHZ", "AC11")]
        [InlineData("MXZ", "AC21")]
        public void CatalogHandlerListsTheCatalogsOfItsKind(string kind, string catalogIds)
        {
            // Ids are sorted before comparing, so the handler may return its catalogs in any
            // order.
            Assert.Equal(catalogIds.Split(','), NewCatalogHandler(kind).GetCatalogList().list.Select(c => c.catalogId).OrderBy(id => id));
        }

        [Theory]
        [InlineData("KMHZ", "QE002")]
        [InlineData("MXZ", "QE003")]
        public void QueryHandlerListsTheConditionsOfItsKind(string kind, string queryExpId)
        {
            Assert.Equal(new[] { queryExpId }, NewQueryHandler(kind).GetQueryExpList().list.Select(q => q.queryExpId));
        }

        [Fact]
        public void NewTopCatalogIsFiledUnderTheHandlersKindOnly()
        {
            string kind = "KMHZ";
            ICatalogHandler handler = NewCatalogHandler(kind);
            // The GUID suffix makes the id unique to this run, and the empty levelCode matches a
            // top catalog.
            AMCatalog catalog = new AMCatalog { catalogId = "T-" + kind + "-" + Guid.NewGuid().ToString("N"), catalogName = "新分类", levelCode = string.Empty };
            catalog.bod.state = BOState.New;
            handler.SaveCatalog(catalog);
            try
            {
                foreach (string other in new[] { "PZ", "KMHZ", "MXZ" })
                {
                    bool listed = NewCatalogHandler(other).GetCatalogList().list.Any(c => c.catalogId == catalog.catalogId);
                    Assert.Equal(other == kind, listed);
                }
            }
            finally
            {
                // Deleting in finally removes the catalog even when the visibility loop fails; the
                // test expects an empty string back from DeleteCatalog.
                Assert.Equal(string.Empty, handler.DeleteCatalog(catalog));
            }
        }
    }
}
