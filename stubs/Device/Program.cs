// The start program of the device stand-in: creates the app, starts it, shows its MainPage and runs
// the main loop, printing each page as it appears and each alert.
using Headless;
using SalonPortal;

var phone = Phone.Start(runLoop: false);
phone.Loop.Post(_ =>
{
    var app = new App();
    app.SendStart();
    phone.Show(app);
}, null);
phone.Loop.Run();
