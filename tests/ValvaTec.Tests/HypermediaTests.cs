using ValvaTec.Hypermedia;
using ValvaTec.Hypermedia.WebAccess;
using Xunit;

namespace ValvaTec.Tests
{
    [Collection("stub")]
    public class HypermediaTests
    {
        private const string ShopPage = "https://www.shop.example/festplatte-wd-elements";
        private readonly StubFixture m_Stub;

        public HypermediaTests(StubFixture stub)
        {
            m_Stub = stub;
        }

        [Fact]
        public void OfferQueryGivesBestOfferAndListsAndServesTheSecondFromTheCache()
        {
            var client = new OfferQueryClient(new SirenHttpResolver(new RequestCache()), m_Stub.Url("api/"));
            var before = m_Stub.Server.OfferApi.OfferRequests;

            var result = client.GetOffers(ShopPage, "client", true, true, true);
            var again = client.GetOffers(ShopPage, "client", true, true, true);

            Assert.Equal("plus.de", result.BestOffer.Properties["ShopName"]);
            Assert.Equal(3, result.Offerlists.Count);
            Assert.False(result.Info.FromCache);
            Assert.True(again.Info.FromCache);
            Assert.Equal(before + 1, m_Stub.Server.OfferApi.OfferRequests);
        }

        [Fact]
        public void NotFoundAndNonSirenAnswersBecomeProblems()
        {
            var resolver = new SirenHttpResolver(new RequestCache());

            var notFound = Assert.Throws<ProblemException>(() => m_Stub.Url("nothing/here").Resolve(resolver, s => new OfferQueryResult(s)));
            var notSiren = Assert.Throws<ProblemException>(() => m_Stub.Url().Resolve(resolver, s => new OfferQueryResult(s)));

            Assert.Equal("Not Found", notFound.Problem.Title);
            Assert.Equal("404", notFound.Problem.Status);
            Assert.Equal("Unexpected Error requesting the resource", notSiren.Problem.Title);
        }

        [Fact]
        public void WhitelistQueryGivesTheEntries()
        {
            var client = new WhitelistQueryClient(new SirenHttpResolver(new RequestCache()), m_Stub.Url("api/whitelist"));

            var result = client.GetAll("client");

            Assert.Equal(2, result.WhitelistEntries.Count);
            Assert.Contains("shop\\.example", (string)result.WhitelistEntries[0].Properties["Regex"]);
        }

        [Fact]
        public void ActionPostsJsonAndFollowsTheLocation()
        {
            var resolver = new SirenHttpResolver(new RequestCache());
            var query = resolver.Resolve(m_Stub.Url("api/offers?url=https%3A%2F%2Fwww.shop.example%2F")).Result.Siren.Actions.FromName("query");
            var executor = new ActionExecutor(resolver, new JsonHttpPublisher(m_Stub.Url()));

            var result = new OfferQueryResult(executor.Execute(query, new OfferQuery(ShopPage)).Siren);

            Assert.Equal("plus.de", result.BestOffer.Properties["ShopName"]);
            Assert.Equal(3, result.Offerlists.Count);
        }
    }
}
