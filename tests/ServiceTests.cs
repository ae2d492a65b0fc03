/*
 * Runs the app's service classes against an ApiServer started on a free loopback port. Each test
 * then checks both the replies and what the server recorded in its Store. xUnit creates a new
 * ServiceTests instance for every test method, so each test gets its own server from the
 * constructor, and Dispose shuts it down afterwards. The "api" collection keeps these tests from
 * running at the same time as each other, which matters because MELDETIA_API is a process-wide
 * setting that each test overwrites.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MeldeTia.Api;
using Xunit;

namespace MeldeTia.Tests
{
    /// <summary>
    /// The app's *Services classes against the API stand-in on a free loopback port.
    /// </summary>
    [Collection("api")]
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// The test reads this server's Store directly to check what the services actually sent.
        /// </summary>
        readonly ApiServer api;

        public ServiceTests()
        {
            int port = FreePort();
            api = new ApiServer(port);
            // Set before any service is created in the test body, so the services' calls reach
            // this instance's port and not another test's.
            Environment.SetEnvironmentVariable("MELDETIA_API", $"http://127.0.0.1:{port}");
        }

        public void Dispose() => api.Dispose();

        public static int FreePort()
        {
            // Binding to port 0 lets the OS pick an unused port; the listener is stopped right
            // away so the caller can bind the same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task Users_register_read_update_and_reset_password()
        {
            var users = new UserServices();
            // On success codigo is 0 and data carries the new id as a string.
            var registered = await users.RegisterUser(new User { name = "Eva", email = "eva@mail.example", phone = "5553000001", password = "x" });
            Assert.Equal(0, registered.codigo);
            int id = int.Parse(registered.data);

            // The same email in different letter case is refused, so emails are matched ignoring
            // case; a refusal has a non-zero codigo and a message.
            var again = await users.RegisterUser(new User { name = "Otra", email = "EVA@mail.example" });
            Assert.NotEqual(0, again.codigo);
            Assert.False(string.IsNullOrEmpty(again.mensaje));

            // Only idCustom and lastname are sent, and the read-back still has name "Eva", so
            // fields left unset do not overwrite stored ones.
            Assert.Equal(0, (await users.UpdateUser(new User { idCustom = id, lastname = "Mora" })).codigo);
            var read = await users.GetUser(1, id);
            Assert.Equal("Eva", read.name);
            Assert.Equal("Mora", read.lastname);
            // An unknown id yields null rather than an error reply.
            Assert.Null(await users.GetUser(1, id + 1));

            var reset = new PaswServices();
            Assert.Equal(0, (await reset.ResetPassword("5553000001")).codigo);
            // The reset produces exactly one recorded SMS to the registered phone; an unregistered
            // number is refused.
            Assert.Equal("5553000001", api.Store.sms.Single().phone);
            Assert.NotEqual(0, (await reset.ResetPassword("5550000000")).codigo);
        }

        [Fact]
        public async Task Categories_and_their_services()
        {
            var categories = await new CategoryServices().GetCategories();
            Assert.Equal(0, categories.codigo);
            var first = categories.data.First();
            var services = await new CategoryServices().GetCategoryServices(first.idCategory);
            Assert.NotEmpty(services.data);
            // Every service returned for the first category must carry that category's id in
            // idCat.
            Assert.All(services.data, s => Assert.Equal(first.idCategory, s.idCat));
        }

        [Fact]
        public async Task Salons_availability_and_services()
        {
            ISalonServices salons = new SalonServices();
            var active = await salons.GetActiveSalons();
            // Two active salons are expected; the second is then read back by id and must have the
            // same name.
            Assert.Equal(2, active.data.Count);
            var salon = (await salons.GetSalon(active.data[1].idSalon)).data;
            Assert.Equal(active.data[1].name, salon.name);

            // Sends availability "1", the salon id, 0 and a token; the token must end up on the
            // stored salon.
            var stored = await salons.manageSalon(new SalonAvailability<string, int, int, string>("1", salon.idSalon, 0, "tok-salon"));
            Assert.True(stored.data);
            Assert.Equal("tok-salon", api.Store.salons.Single(s => s.idSalon == salon.idSalon).token);

            var services = await salons.GetSalonServices(salon.idSalon);
            Assert.All(services.data, s => Assert.Equal(salon.idSalon, s.idSalon));
            // An unknown salon id gives codigo 100.
            Assert.Equal(100, (await salons.GetSalon(99)).codigo);
        }

        [Fact]
        public async Task Associates_login_availability_and_distance()
        {
            IAssociatedServices associates = new AssociatedServices();
            var salonLogin = await associates.loginAssociated(new { user = "centro@salones.example", pass = "salon123" });
            // A salon account logs in with type 0 and an associate with a non-zero type; a wrong
            // password gives a non-zero codigo.
            Assert.Equal(0, salonLogin.data.type);
            var login = await associates.loginAssociated(new { user = "ana@asociados.example", pass = "ana123" });
            Assert.NotEqual(0, login.data.type);
            Assert.NotEqual(0, (await associates.loginAssociated(new { user = "ana@asociados.example", pass = "mal" })).codigo);

            var ana = await associates.GetAssociated(new { type = 1, idAssociated = login.data.idAssociated, idSalon = login.data.idSalon });
            Assert.Equal("Ana", ana.data.name);
            // Type 3 with the salon's id lists that salon's associates, and three are expected.
            var team = await associates.GetAssociatedSalon(new { type = 3, offset = 0, id = salonLogin.data.idSalon });
            Assert.Equal(3, team.data.Count);

            var updated = await associates.UpdateAssociates(new AssociatedAvailability<string, int, string, double, double>("1", ana.data.idAssociated, "tok-ana", 19.4330, -99.1350));
            Assert.Equal(0, updated.codigo);
            // The request body is empty, so distance is taken from the position set here. The two
            // points differ by 0.0004° of latitude and 0.0018° of longitude, about 0.19 km apart,
            // which falls inside the asserted 0.1–0.5 range if distance is in kilometres.
            Look.Globals.POSITION = new Xamarin.Forms.Maps.Position(19.4326, -99.1332);
            var near = await associates.GetAllAssociates(new { });
            var found = Assert.Single(near.data);
            Assert.Equal("tok-ana", found.token);
            Assert.InRange(found.distance, 0.1, 0.5);
        }

        [Fact]
        public async Task Cards_are_listed_while_active()
        {
            ICredtCardServices cards = new CredtCardServices();
            Assert.Equal(0, (await cards.RegisterCard(new CreditCard { customId = 7, cardNum = "4111111111111111", expDate = "27/08", cvv = "123" })).codigo);
            var listed = Assert.Single((await cards.GetAllCreditCards(7, 0)).data);
            // Setting status 1 takes the card off the list, so only cards whose status is not 1
            // are listed.
            Assert.Equal(0, (await cards.UpdaterCard(new { listed.cardId, status = 1 })).codigo);
            Assert.Empty((await cards.GetAllCreditCards(7, 0)).data);
        }
    }
}
