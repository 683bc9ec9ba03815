var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorPages(options => options.RootDirectory = "/FrontEnd/Pages");

var app = builder.Build();
app.MapRazorPages();
app.Run();

public partial class Program;
