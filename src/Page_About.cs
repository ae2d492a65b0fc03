/*
 * Builds a fixed, read-only information screen: a logo header followed by six titled sections of
 * text. Each section pairs a bold red label with a WebView. The WebView renders one getter's text
 * wrapped in a shared HTML template that sets justification, font, grey colour and reduced size.
 * BuildScreen creates every control and adds them to the root stack in display order. The
 * constructor then wraps that stack in a ScrollView. Nothing on the screen changes after
 * construction, since all text comes from constant strings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MeldeTia;
using MeldeTia.Components;
using System;
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Vibrate;
namespace MeldeTia
{
    public class Page_About : ContentPage
    {
        /// <summary>
        /// Root vertical column holding the header stack and the content stack; its spacing is
        /// zero, so the gap between them comes only from their own padding.
        /// </summary>
        StackLayout SL_Root;

        public Page_About()
        {
            // Shown as the bar title when this page sits in a navigation stack.
            this.Title = "Acerca MeldeTia";

            SL_Root = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };

            this.BindingContext = new VM_Register(this.Navigation);
            this.BuildScreen(this.SL_Root);

            // The column must scroll because the fixed heights alone are large: web views
            // 165+170+170+120+100+150 = 875, plus 11 gaps of 20 = 220, plus the 118 logo and 50 of
            // header padding, which is already over 1,260 units before the labels.
            this.Content = new ScrollView()
            {
                Content = this.SL_Root
            };
        }

        /// <summary>
        /// Creates all controls, fills the header and content stacks, then appends both stacks to
        /// root; the Add calls at the end, not creation order, decide what appears where.
        /// </summary>
        void BuildScreen(StackLayout root)
        {

            // sl_header
            StackLayout sl_header = new StackLayout()
            {
              
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 20, 20, 30),
            };
            // The resource name must match the embedded resource exactly, as namespace, folder and
            // file joined by dots; renaming the image or its folder changes the name this string
            // must carry.
            Image img_logo = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_logored.png"),
                WidthRequest = 121,
                HeightRequest = 118
            };
            sl_header.Children.Add(img_logo);

            // sl_context
            StackLayout sl_context = new StackLayout()
            {
               HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 0, 20, 20),
                Spacing = 20,
                Orientation = StackOrientation.Vertical,
            };

            // Every section title repeats this style (red, bold, start-aligned), so a change in
            // look must be made in all six labels.
            Label lbl_qes = new Label()
            {
                Text = "Que es MeldeTia ?",
                TextColor = Look.Colors.LookRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };

            // A WebView does not grow with its HTML, so HeightRequest alone decides how much of
            // each section is visible; longer text needs a larger value.
            var wv_qes = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 165
            };
       
            var source_qes = new HtmlWebViewSource();
            // String.Format inserts the getter result without escaping, so that text is read as
            // HTML markup; a literal '<' or '&' in it would be parsed as markup, which is also
            // what lets list tags render.
            string html_qes = "<html><body  style=\"text-align: justify; font-family:Raleway, Helvetica, sans-serif;\">" +
                     String.Format("<div style =\"color:#a6a6a6; font-size:80% \">{0}</div>",
                         this.getTextHtmlQuesEs())
                     + "</body></html>";
            source_qes.Html = html_qes;
            // The Html string is filled in before the source is given to the view, so the view
            // receives complete markup in one assignment.
            wv_qes.Source = source_qes;

            Label lbl_mision = new Label()
            {

                Text = "Nuestra Mision",
                TextColor = Look.Colors.LookRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };
            // Heights differ per section (170, 170, 120, 100, 150) to roughly fit each text's
            // length at 80% font size.
            var wv_mision = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 170
            };
            var source_mision = new HtmlWebViewSource();
            string html_mision = "<html><body  style=\"text-align: justify; font-family:Raleway, Helvetica, sans-serif;\">" +
                     String.Format("<div style =\"color:#a6a6a6; font-size:80% \">{0}</div>",
                         this.getTextHtmlMision())
                     + "</body></html>";
            source_mision.Html = html_mision;
            wv_mision.Source = source_mision;
            Label lbl_vision = new Label()
            {

                Text = "Nuestra Vision",
                TextColor = Look.Colors.LookRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };
            var wv_vision = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 170
            };
            var source_vision = new HtmlWebViewSource();
            string html_vision = "<html><body  style=\"text-align: justify; font-family:Raleway, Helvetica, sans-serif;\">" +
                     String.Format("<div style =\"color:#a6a6a6; font-size:80% \">{0}</div>",
                         this.getTextHtmlVision())
                     + "</body></html>";
            source_vision.Html = html_vision;
            wv_vision.Source = source_vision;

            Label lbl_valores = new Label()
            {

                Text = "Nuestra Valores",
                TextColor = Look.Colors.LookRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };
            var wv_valores = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 120
            };
            var source_valores = new HtmlWebViewSource();
            // This section's getter returns a ul list, so the same template shows bullets here
            // instead of a paragraph.
            string html_valores = "<html><body  style=\"text-align: justify; font-family:Raleway, Helvetica, sans-serif;\">" +
                     String.Format("<div style =\"color:#a6a6a6; font-size:80% \">{0}</div>",
                          this.getTextHtmlValores()) // html format li
                     + "</body></html>";
            source_valores.Html = html_valores;
            wv_valores.Source = source_valores;

            Label lbl_comp = new Label()
            {

                Text = "Compromiso",
                TextColor = Look.Colors.LookRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };
            var wv_comp = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 100
            };
            var source_comp = new HtmlWebViewSource();
            string html_comp = "<html><body  style=\"text-align: justify; font-family:Raleway, Helvetica, sans-serif;\">" +
                     String.Format("<div style =\"color:#a6a6a6; font-size:80% \">{0}</div>",
                         this.getTextHtmlComp())
                     + "</body></html>";
            source_comp.Html = html_comp;
            wv_comp.Source = source_comp;

            Label lbl_serv = new Label()
            {

                Text = "Nuestro Servicio Garantiza",
                TextColor = Look.Colors.LookRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };

           var wv_ser= new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 150
            };
            var source_ser = new HtmlWebViewSource();
            // Like the values section, this getter supplies list markup rather than running text.
            string html_ser = "<html><body  style=\"text-align: justify; font-family:Raleway, Helvetica, sans-serif;\">" +
                     String.Format("<div style =\"color:#a6a6a6; font-size:80% \">{0}</div>",
                          this.getTextHtmlServ()) // html format li
                     + "</body></html>";
            source_ser.Html = html_ser;
            wv_ser.Source = source_ser;

            // Each label is added directly before its web view so title and text stay paired; move
            // both lines together when reordering sections.
            sl_context.Children.Add(lbl_qes);
            sl_context.Children.Add(wv_qes); 
            sl_context.Children.Add(lbl_mision);
            sl_context.Children.Add(wv_mision);

            sl_context.Children.Add(lbl_vision);
            sl_context.Children.Add(wv_vision);

            sl_context.Children.Add(lbl_valores);
            sl_context.Children.Add(wv_valores);

            sl_context.Children.Add(lbl_comp);
            sl_context.Children.Add(wv_comp);

            sl_context.Children.Add(lbl_serv);
            sl_context.Children.Add(wv_ser);

            // Header goes first, then the content stack, giving logo-on-top order.
            root.Children.Add(sl_header);
            root.Children.Add(sl_context);
            
        }
        #region html content
        /// <summary>
        /// Each getter below returns constant Spanish text that becomes the body of one section's
        /// HTML.
        /// </summary>
        public string getTextHtmlQuesEs() {
            return  "MeldeTia es una aplicación que ofrece una amplia gama de servicios de belleza"
                    + " a domicilio y al instante "
                    + "de ser pagados.\r"
                    + "Dichos servicios se ofrecen por parte de nuestros asociados "
                    + "meldetiaeros o salones de belleza los cuales están cualificados previamente "
                    + "por nuestros expertos en estilismo.\r"
                    + "Nuestro servicio es personalizado y estandarizado de manera que nuestros clientes "
                    + "pueden tener la certeza de recibir siempre el mismo servicio de calidad "
                    + "sin importar quien lo brinde. \r";
        }
        public string getTextHtmlMision() { 
            return "Nos dirigimos a adultos a partir de los 18 años que buscan recibir un servicio de"
                   +" belleza personalizado en la comodidad de su hogar u oficina, ofreciendo no solamente"
                   +" practicidad sino calidad, seguridad y eficacia en todo momento. \r"
                   +"Nos diferenciamos con la competencia al ser la única app que ofrece el servicio a la puerta"
                   +" de tu casa  u oficina en cuestión de minutos con un alto nivel de seguridad y rastreo para"
                   +" mayor confianza de nuestros clientes, sin tener que realizar una reservación previa. \r";
        }

        public string getTextHtmlVision() { 
            return "El ritmo de vida profesional y citadino cada día es mas acelerado, los tiempos más cortos "
                   +"y los viajes más largos. Nosotros ayudaremos a nuestros clientes a recibir diferentes "
                   +"servicios de belleza de manera eficaz para que de esta manera puedan lograr su objetivos de día a día.\r"
                   +"Queremos brindarles a nuestros clientes un sentido de practicidad en donde rija la tranquilidad y la comodidad"
                   +" personal. \r"
                   +"Deseamos expandir este nuevo sistema de servicios de belleza a nivel nacional e internacional.\r"; 
        }

        /// <summary>
        /// The \n characters only format the source; the li elements give one bullet per value.
        /// </summary>
        public string getTextHtmlValores() { 
           return   " <ul>\n <li>Calidad</li>\n" 
                    + "  <li>Eficacia</li>\n"
                    + "  <li>Exclusividad</li>\n"
                    + " <li>Seguridad</li> \n"
                    +" <li>Practicidad</li>\n</ul>";
        }

        public string getTextHtmlComp() { 
           return "Nuestro compromiso es generar más empleos en México otorgando la oportunidad de crecimiento "
                  +"laboral e intelectual. Ambos socios tanto meldetiaeros como salones de belleza invertirán su tiempo y "
                  +"esfuerzos con el fin de otorgar un servicio inigualable de alta calidad y exclusividad.  \r";
        }

        /// <summary>
        /// Six bulleted items; the last two li elements share one source line but still render as
        /// separate bullets.
        /// </summary>
        public string getTextHtmlServ() { 
            return   " <ul>\n <li>Sistema con alto nivel de eficacia</li>\n"
                     + "  <li>Servicio inmediato</li>\n"
                     + "  <li>Servicios estandarizados</li>\n"
                     + " <li>Pago instantáneo</li> \n"
                     + " <li>Alto nivel de seguridad</li>\n<li>Exclusividad</li>\n</ul>";
        }
        #endregion
    }
}
