/*
 * Runs end-to-end checks of how a customer's request reaches an associate or a salon, and how it
 * is answered. Request and PayWithNewCard carry a customer from sign-up through picking services
 * and adding a card to sending the request, and SalonAccepts does the same by way of the map.
 * Staff phones log in at fixed positions near Near through the MELDETIA_GPS setting, and the tests
 * wait on what each phone prints. Afterwards they check the API's store for the transactions the
 * flow left behind. One test calls VM_ServiceRequest.DistanceTo directly, with no phones.
 */
using System.Linq;
using System.Threading;
using Xunit;

namespace MeldeTia.Tests
{
    /// <summary>A customer's request reaching an associate or a salon, and its answer.</summary>
    public class RequestTests
    {
        /// <summary>
        /// Eva's default position. Ana (19.4330,-99.1350) and the salon (19.4340,-99.1400) log in
        /// close to it, and the history test expects this value in the Route address.
        /// </summary>
        const string Near = "19.4326,-99.1332";

        /// <summary>The customer picks two hair services, adds a card and requests them.</summary>
        internal static Phone Request(Backend backend, string email, string gps = Near)
        {
            // With gps null the setting is not passed at all, so the phone's geolocator has no
            // last known position.
            var customer = gps == null ? backend.Customer(email) : backend.Customer(email, ("MELDETIA_GPS", gps));
            // Waits for the category's list before tapping. A row line joins its cell's texts with
            // " | ", as "Free | Tinte" shows.
            customer.Do("tap Cabello").Expect("row: Free | Tinte").Do("tap 1").Do("tap 2").Do("tap ico_gl_btn_solicita");
            return PayWithNewCard(customer);
        }

        /// <summary>On the pay page: adds Eva's card, picks it and requests the services.</summary>
        static Phone PayWithNewCard(Phone customer)
        {
            // Waits for the CVV entry so the card form is on screen before its fields are typed.
            Backend.TypeCard(customer.Expect("Pagar Servicio").Do("tap Agregar nueva tarjeta").Expect("entry: CVV"), "4111111111111111");
            // The card row masks all but the last four digits of 4111111111111111, so "tap 1111"
            // picks it before the services are requested.
            return customer.Do("tap Registrar Tarjeta").Expect("row: **** **** **** 1111").Do("tap 1111").Do("tap Solicitar Servicios");
        }

        [Fact]
        public void An_active_associate_accepts_a_customers_request()
        {
            using var backend = new Backend();
            using var ana = backend.Active("ana@asociados.example", "ana123", "19.4330,-99.1350");
            using var customer = Request(backend, "eva@mail.example");
            // Ana's detail shows the service and figures from Eva's request; all three Expects
            // search the same output.
            ana.Expect("Corte de cabello", 40).Expect("600").Expect("120");
            ana.Do("tap Aceptar").Expect("alert: Exito");
            customer.Expect("Exito", 30);
            // Ana answers her alert before Leo's request is made, so that request meets no open
            // alert on her phone.
            ana.Do("yes");
            using var leo = Request(backend, "leo@mail.example");
            ana.Expect("Tienes un nuevo servicio", 40).Do("tap Aceptar").Expect("alert: Exito");
            leo.Expect("Exito", 30);
            // Both requests, Eva's and Leo's, must end with the same status after their accepts.
            Assert.All(backend.Api.Store.transactions, t => Assert.Equal(2, t.status));
        }

        [Fact]
        public void A_request_accepted_at_the_last_poll_is_confirmed_once()
        {
            using var backend = new Backend();
            using var ana = backend.Active("ana@asociados.example", "ana123", "19.4330,-99.1350");
            using var customer = Request(backend, "eva@mail.example");
            // Ana waits 10 seconds on the detail page before accepting, so the accept comes late
            // in the request's wait.
            ana.Expect("Detalle Servicio", 40).Do("wait 10").Do("tap Aceptar").Expect("alert: Exito", 30);
            customer.Expect("alert: Exito", 30).Do("yes");
            Thread.Sleep(10000);
            // Since covers everything printed after "yes", so any further alert on the customer's
            // phone during the 10-second sleep fails the test.
            Assert.DoesNotContain("alert:", customer.Since);
        }
    
        [Fact]
        public void A_request_needs_the_phones_position()
        {
            using var backend = new Backend();
            using var customer = Request(backend, "eva@mail.example", null);
            customer.Expect("alert: Lo Sentimos: No podemos obtener tu ubicación");
            // No transaction is stored when the position is missing.
            Assert.Empty(backend.Api.Store.transactions);
        }

        [Fact]
        public void A_request_and_its_associate_at_one_place_are_no_distance_apart()
        {
            // Equal points must give exactly 0, since the result is compared with no tolerance.
            Assert.Equal(0, VM_ServiceRequest.DistanceTo(12.0, -99.1332, 12.0, -99.1332));
        }

        [Fact]
        public void A_request_nobody_accepts_ends_cancelled_after_the_second_search()
        {
            using var backend = new Backend();
            using var customer = Request(backend, "eva@mail.example");
            customer.Expect("no hay profesionales", 40);
            // The one stored request ends with status 7 once no one accepts it.
            Assert.Equal(7, backend.Api.Store.transactions.Single().status);
        }

        [Fact]
        public void An_associate_who_goes_active_during_the_search_is_given_time_to_accept()
        {
            using var backend = new Backend();
            // Staff, not Active: Ana logs in at a position but stays inactive for now.
            using var ana = backend.Staff("ana@asociados.example", "ana123", ("MELDETIA_GPS", "19.4330,-99.1350"));
            using var customer = Request(backend, "eva@mail.example");
            // Polls up to 100 × 100 ms, about 10 seconds, until the request is stored, so Ana goes
            // active only after the request exists.
            for (int i = 0; i < 100 && backend.Api.Store.transactions.Count == 0; i++)
                Thread.Sleep(100);
            // The first search found nobody; the second one, five seconds later, finds Ana.
            ana.Do("tap ico_gl_inactivated").Expect("label: Activo").Expect("Detalle Servicio", 40).Do("wait 6").Do("tap Aceptar").Expect("alert: Exito", 30);
            customer.Expect("alert: Exito", 30);
        }

        /// <summary>The salon, active, gets Eva's request from the map and picks Ana for it.</summary>
        internal static (Phone salon, Phone customer) SalonAccepts(Backend backend)
        {
            // The salon logs in active at its own position, with Eva placed at Near below.
            var salon = backend.Active("centro@salones.example", "salon123", "19.4340,-99.1400");
            var customer = backend.Customer("eva@mail.example", ("MELDETIA_GPS", Near));
            // Eva finds the salon through its pin on the map and picks one of its services.
            customer.Do("menu").Do("tap Mapa").Expect("pin: Salón Centro").Do("tap Salón Centro").Expect("row: Corte de dama")
                    .Do("tap Corte de dama").Do("tap ico_gl_btn_solicita");
            PayWithNewCard(customer);
            // The salon accepts and then picks Ana from the list of associates. The success alert
            // is left open, so callers answer it themselves.
            salon.Expect("Corte de dama", 40).Do("tap Aceptar").Expect("row: Ana").Do("tap Ana").Expect("alert: Exito");
            customer.Expect("Exito", 30);
            return (salon, customer);
        }

        [Fact]
        public void The_salon_picks_an_associate_for_a_request_from_the_map()
        {
            using var backend = new Backend();
            var (salon, customer) = SalonAccepts(backend);
            // Both phones are closed before the store is read, so neither app can change the
            // transaction while it is checked.
            salon.Dispose();
            customer.Dispose();
            var transaction = backend.Api.Store.transactions.Single();
            // Status 2 after the accept, associate 1 (Ana) and salon 1, compared as one tuple.
            Assert.Equal((2, 1, 1), (transaction.status, transaction.idAssociated, transaction.idSalon));
        }

        [Fact]
        public void A_rejected_request_shows_the_next_one_then_the_menu()
        {
            using var backend = new Backend();
            using var ana = backend.Active("ana@asociados.example", "ana123", "19.4330,-99.1350");
            using var eva = Request(backend, "eva@mail.example");
            using var leo = Request(backend, "leo@mail.example");
            // After the first rejection the second request's detail is shown; after the second,
            // the activity page is shown again.
            ana.Expect("Detalle Servicio", 40).Do("wait 2").Do("tap Rechazar").Expect("Detalle Servicio")
               .Do("tap Rechazar").Expect("== Actividad ==");
        }
    }
}
