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
            var ana = backend.Staff("ana@asociados.example", "ana123", ("MELDETIA_GPS", "19.4330,-99.1350"));
            ana.Do("tap ico_gl_inactivated").Expect("label: Activo");
            var eva = RequestTests.Request(backend, "eva@mail.example");
            ana.Expect("Detalle Servicio", 40).Do("tap Aceptar").Expect("alert: Exito").Do("yes").Expect("Route", 20);
            eva.Expect("Exito", 30).Do("yes");
            return (ana, eva);
        }

        [Fact]
        public void An_associate_starts_and_finishes_a_service_and_the_customer_rates_it()
        {
            using var backend = new Backend();
            var (ana, eva) = Accepted(backend);
            using (ana) using (eva)
            {
                ana.Do("tap Iniciar").Expect("alert: Exito").Do("yes").Expect("== Historial ==").Do("tap 1").Expect("label: Finalizar")
                   .Do("tap Finalizar").Expect("alert: Exito").Do("yes").Expect("== Historial ==");
                Assert.Equal(4, backend.Api.Store.transactions.Single().status);
                eva.Do("menu").Do("tap Historial").Expect("label: Finalizado", 20).Do("tap alifica").Expect("Calificar y Enviar")
                   .Do("tap star_gray").Do("tap Calificar y Enviar").Expect("alert:");
                Assert.True(backend.Api.Store.transactions.Single().qualification > 0);
            }
        }

        [Fact]
        public void The_customer_cancels_and_the_associate_cannot_start_it()
        {
            using var backend = new Backend();
            var (ana, eva) = Accepted(backend);
            using (ana) using (eva)
            {
                eva.Expect("label: Cancelar", 20);
                eva.Do("tap Cancelar").Expect("alert:");
                Assert.Equal(5, backend.Api.Store.transactions.Single().status);
                ana.Do("tap Iniciar").Expect("alert: Cancelado: El servicio ya ha sido cancelado.");
            }
        }
    }
}
