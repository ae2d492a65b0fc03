/*
 * Starts the app on a Phone given a free port and, after "wait 0", expects the welcome label plus
 * the register-by-mail and login images.
 */
using Xunit;

namespace MeldeTia.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_app_starts_on_the_welcome_page()
        {
            using var phone = new Phone(ServiceTests.FreePort());
            phone.Do("wait 0")
                 .Expect("label: Únete a nosotros")
                 .Expect("image: MeldeTia.Screens.Main.btn_register_mail.png")
                 .Expect("image: MeldeTia.Screens.Main.copy_login.png");
        }
    }
}
