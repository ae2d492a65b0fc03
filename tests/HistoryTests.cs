/*
 * Runs end-to-end checks of the history list and the service detail page. Each test starts its own
 * Backend, drives one or two Phone processes by typed commands, and reads or edits the API's store
 * directly. Accepted brings Ana and Eva to the point just after Ana accepts Eva's request, with
 * both acceptance alerts answered, and several tests continue from there. Every Expect searches
 * only what a phone printed since its last Do, so Expects chained after one command all look at
 * that command's output.
 */
using System.Linq;
using Xunit;

namespace MeldeTia.Tests
{
    /// <summary>The history and the service detail pages after a request was accepted.</summary>
    public class HistoryTests
    {
        /// <summary>Ana accepts Eva's request and is shown its detail.</summary>
        static (Phone ana, Phone eva) Accepted(Backend backend)
        {
            // Ana logs in at her own position and goes active before Eva's request exists, so she
            // is already active when the request is made.
            var ana = backend.Active("ana@asociados.example", "ana123", "19.4330,-99.1350");
            var eva = RequestTests.Request(backend, "eva@mail.example");
            // Ana waits up to 40 seconds for the request's detail page, accepts it and answers the
            // success alert. She then waits for the Route action, which shows she is on the
            // accepted service's detail.
            ana.Expect("Detalle Servicio", 40).Do("tap Aceptar").Expect("alert: Exito").Do("yes").Expect("Route", 20);
            // Eva's own success alert is answered here, so no alert is left open on her phone when
            // the tests go on.
            eva.Expect("Exito", 30).Do("yes");
            return (ana, eva);
        }

        [Fact]
        public void An_associate_starts_and_finishes_a_service_and_the_customer_rates_it()
        {
            using var backend = new Backend();
            var (ana, eva) = Accepted(backend);
            // These phones quit at the end of this block, while the backend declared above is
            // disposed only when the method ends, so the API outlives both apps.
            using (ana) using (eva)
            {
                // The number dialled is the one Eva signed up with in Backend.Customer. The map
                // address is RequestTests.Near, Eva's position, not Ana's 19.4330,-99.1350.
                ana.Do("tap Contactar").Expect("(calling 5553000001)")
                   .Do("tap Route").Expect("(opening http://maps.google.com/maps?q=loc:19.4326,-99.1332)")
                   .Do("tap Iniciar").Expect("alert: Exito").Do("yes").Expect("== Historial ==").Do("tap 1").Expect("label: Finalizar");
                // Another service of Ana's arrives meanwhile: the history reloads when she comes back to it.
                lock (backend.Api.Store)
                {
                    // The added transaction copies the first one's services and belongs to another
                    // customer (idCustom + 1). It keeps associate 1, which is Ana, as the salon
                    // test's assert on the picked associate shows. Status 2 is what every
                    // transaction holds after an accept in RequestTests.
                    var first = backend.Api.Store.transactions.Single();
                    backend.Api.Store.transactions.Add(new Api.StoredTransaction { id = 2, idCustom = first.idCustom + 1, idAssociated = 1, status = 2, services = first.services });
                }
                ana.Do("back").Expect("Servicio No. | 2").Do("tap 2").Expect("label: Finalizar")
                   .Do("tap Finalizar").Expect("alert: Exito").Do("yes").Expect("== Historial ==");
                // The first transaction in the store, the one Eva requested, is the one checked.
                Assert.Equal(4, backend.Api.Store.transactions[0].status);
                eva.Do("menu").Do("tap Historial").Expect("Servicio No. | 1", 20).Do("tap 1").Expect("label: Finalizado", 20).Do("tap alifica").Expect("Calificar y Enviar")
                   .Do("tap star_gray").Do("tap Calificar y Enviar").Expect("alert:");
                // Only checks that some rating was stored, not which value the tapped star gives.
                Assert.True(backend.Api.Store.transactions[0].qualification > 0);
            }
        }

        [Fact]
        public void The_menus_history_lists_every_service()
        {
            using var backend = new Backend();
            // No lock is taken here, unlike the test above, because no phone is running yet to use
            // the store.
            backend.Api.Store.transactions.Add(new Api.StoredTransaction { id = 1, idCustom = 1, idAssociated = 1, status = 4, services = { new ServiceHistoric { name = "Corte de cabello" } } });
            backend.Api.Store.transactions.Add(new Api.StoredTransaction { id = 2, idCustom = 1, idAssociated = 1, status = 2, services = { new ServiceHistoric { name = "Corte de cabello" } } });
            // A service whose lines are missing is listed too.
            backend.Api.Store.transactions.Add(new Api.StoredTransaction { id = 3, idCustom = 1, idAssociated = 1, status = 8 });
            using var ana = backend.Staff("ana@asociados.example", "ana123");
            // All three Expects search the same output from "tap Historial", so they prove that
            // each service is listed, but not the order of the rows.
            ana.Do("menu").Do("tap Historial").Expect("Servicio No. | 3").Expect("Servicio No. | 2").Expect("Servicio No. | 1");
            // With no network the history does not load, and says so.
            backend.Api.Dispose();
            // The API is stopped here, so this tap gets no answer from the server and the page
            // shows an alert instead.
            ana.Do("menu").Do("tap Historial").Expect("alert: Exception");
        }

        [Fact]
        public void The_salon_opens_a_service_whose_lines_are_missing()
        {
            using var backend = new Backend();
            // The customer record is added so the detail page has Eva's name and number to show,
            // both of which are expected below.
            backend.Api.Store.customers.Add(new User { idCustom = 1, name = "Eva", lastname = "Mora", phone = "5553000001" });
            // idSalon 1 is the salon that logs in below, as SalonAccepts' assert shows; the
            // transaction carries no service lines.
            backend.Api.Store.transactions.Add(new Api.StoredTransaction { id = 1, idCustom = 1, idSalon = 1, idAssociated = 1, status = 2 });
            using var salon = backend.Staff("centro@salones.example", "salon123");
            salon.Do("menu").Do("tap Historial").Expect("Servicio No. | 1").Do("tap 1").Expect("label: Eva Mora").Expect("label: Cancelar")
                 .Do("tap Contactar").Expect("(calling 5553000001)");
        }

        [Fact]
        public void The_customer_cancels_and_the_associate_cannot_start_it()
        {
            using var backend = new Backend();
            var (ana, eva) = Accepted(backend);
            using (ana) using (eva)
            {
                // Eva waits on her detail page until the Cancelar action appears.
                eva.Expect("label: Cancelar", 20);
                // Eva's Contactar dials a different number from Ana's Contactar in the first test,
                // which dialled Eva's.
                eva.Do("tap Contactar").Expect("(calling 5552000001)").Do("tap Cancelar").Expect("alert:");
                Assert.Equal(5, backend.Api.Store.transactions.Single().status);
                // Ana's detail page is still open from Accepted, so starting it now meets the
                // cancellation made on Eva's phone.
                ana.Do("tap Iniciar").Expect("alert: Cancelado: El servicio ya ha sido cancelado.");
            }
        }

        [Fact]
        public void The_salon_cancels_a_service_and_the_customer_gets_an_sms()
        {
            using var backend = new Backend();
            var (salon, eva) = RequestTests.SalonAccepts(backend);
            using (salon) using (eva)
            {
                // The first "yes" answers the success alert that SalonAccepts waited for but left
                // open. "row: " matches any row, so it only waits for the list to load.
                salon.Do("yes").Expect("== Actividad ==").Do("menu").Do("tap Historial").Expect("row: ").Do("tap 1")
                     .Expect("label: Cancelar").Do("tap Cancelar").Expect("alert: Éxito").Do("yes").Expect("== Historial ==");
                Assert.Equal(8, backend.Api.Store.transactions.Single().status);
                // The single SMS goes to the number Eva signed up with in Backend.Customer.
                Assert.Equal("5553000001", backend.Api.Store.sms.Single().phone);
            }
        }
    }
}
