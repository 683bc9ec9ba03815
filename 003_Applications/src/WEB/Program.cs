/*
 * Top-level startup. It registers the data contexts, application services, Identity with JWT
 * bearer authentication, MediatR with validation, localization and Razor pages, then builds the
 * app. The middleware order matters: the exception handler first, so it covers everything after
 * it; then fa-IR localization and the FrontEnd static files; then authentication before
 * authorization, and finally the page and controller endpoints.
 */
using System.Globalization;
using Application.Common.Services.EmailManager;
using Application.Common.Services.FileDocumentManager;
using Application.Common.Services.FileImageManager;
using Application.Common.Services.IdentityManager;
using Application.Common.Services.InvoiceDocumentManager;
using Application.Common.Services.InvoicePageManager;
using Application.Common.Services.KalaInventoryManager;
using Application.Common.Services.LedgerManager;
using Application.Common.Services.OrdersListPageManager;
using Application.Common.Services.ProductProfileManager;
using Application.Common.Services.ReceiptVoucherManager;
using Application.Common.Services.SecurityManager;
using Application.Common.Services.WaybillManager;
using Application.Features.Behaviors;
using Application.Features.FileImageManager.Commands;
using Application.Features.IdentityManager;
using Application.Features.InvoiceDocumentManager;
using Application.Features.InvoicePageManager;
using Application.Features.KalaInventoryManager;
using Application.Features.LedgerManager;
using Application.Features.OrdersListPageManager;
using Application.Features.ProductProfileManager;
using Application.Features.ReceiptVoucherManager;
using Application.Features.SecurityManager;
using Application.Features.WaybillManager;
using FluentValidation;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Infrastructure.EmailManager;
using Infrastructure.FileManager;
using Infrastructure.SecurityManager.AspNetIdentity;
using Infrastructure.SecurityManager.Tokens;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;

// Data: one QueryContext per request, which IQueryContext also resolves to, so the resolvers run
// inside the transactions of the services that take QueryContext.
services.AddDbContext<DataContext>(o => o.UseSqlServer(builder.Configuration.GetConnectionString("DefaultConnection")));
// QueryContext is built from DataContext's options, so both use the same connection string. It is
// scoped, giving one instance per request.
services.AddScoped(sp => new QueryContext(sp.GetRequiredService<DbContextOptions<DataContext>>()));
// Resolving through QueryContext makes IQueryContext and QueryContext the same instance within a
// request; a plain type mapping would build a second, separate context.
services.AddScoped<IQueryContext>(sp => sp.GetRequiredService<QueryContext>());

services.AddScoped<IKalaInventoryService, KalaInventoryService>();
services.AddScoped<ILedgerService, LedgerService>();
services.AddScoped<IReceiptVoucherService, ReceiptVoucherService>();
services.AddScoped<IWaybillService, WaybillService>();
services.AddScoped<IOrdersListPageService, OrdersListPageService>();
services.AddScoped<IInvoicePageService, InvoicePageService>();
services.AddScoped<IProductProfileService, ProductProfileService>();
services.AddScoped<ISecurityService, SecurityService>();
services.AddScoped<IUserGroupResolverService, UserGroupResolverService>();
services.AddScoped<IPermissionCheckService, PermissionCheckService>();
services.AddScoped<ISettingListResolverService, SettingListResolverService>();
services.AddScoped<IFileImageService, FileImageService>();
services.AddScoped<IFileDocumentService, FileDocumentService>();
services.AddScoped<IEmailService, EmailService>();
// Singletons live for the whole process, so their constructor dependencies must not be scoped. A
// dependency such as DataContext would be rejected when scopes are validated.
services.AddSingleton<ITokenService, TokenService>();
services.AddSingleton<IRsaKeyService, RsaKeyService>();
services.AddSingleton<IPasswordHasher, PasswordHasher>();
services.AddMemoryCache();
services.AddHttpContextAccessor();

// Identity on DataContext, and JWT bearer sign-in with the same IdentitySettings.
services.AddIdentityCore<ApplicationUser>().AddRoles<IdentityRole>().AddEntityFrameworkStores<DataContext>().AddSignInManager();
// The section is both bound as options for injection and read right away for the JWT parameters.
// If the section is missing, Get returns null, and the null-forgiving operator only silences the
// warning, so startup fails at the next statement.
var identitySection = builder.Configuration.GetSection("IdentitySettings");
services.Configure<IdentitySettings>(identitySection);
var identitySettings = identitySection.Get<IdentitySettings>()!;
// Only the issuer, audience and signing key are set; the other checks, such as token lifetime,
// keep the library's defaults.
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o => o.TokenValidationParameters = new TokenValidationParameters
{
    ValidIssuer = identitySettings.Issuer,
    ValidAudience = identitySettings.Audience,
    IssuerSigningKey = TokenService.SigningKey(identitySettings)
});

// MediatR with the requests' validators run before their handlers.
services.AddMediatR(o =>
{
    // Handlers are found by scanning only the assembly that holds CreateImageRequest; a handler in
    // another assembly would not be registered.
    o.RegisterServicesFromAssembly(typeof(CreateImageRequest).Assembly);
    // An open behavior wraps every request and response type, so each request's validators run
    // before its handler.
    o.AddOpenBehavior(typeof(ValidationBehavior<,>));
});
// Validators come from the same single assembly, so a validator elsewhere is never run by
// ValidationBehavior.
services.AddValidatorsFromAssembly(typeof(CreateImageRequest).Assembly);

services.AddLocalization();
// Razor pages are looked up under /FrontEnd/Pages rather than the default /Pages.
services.AddRazorPages(o => o.RootDirectory = "/FrontEnd/Pages").AddViewLocalization();
services.AddControllers();

var app = builder.Build();

// A failed validation answers 400, any other failure 500, both with the message.
app.UseExceptionHandler(e => e.Run(async context =>
{
    var error = context.Features.Get<IExceptionHandlerFeature>()?.Error;
    // ValidationException is FluentValidation's, from the using above. With no recorded error the
    // status is 500 and the message is null.
    context.Response.StatusCode = error is ValidationException ? 400 : 500;
    await context.Response.WriteAsJsonAsync(new { message = error?.Message });
}));
var culture = new CultureInfo("fa-IR");
app.UseRequestLocalization(o =>
{
    o.DefaultRequestCulture = new(culture);
    // fa-IR is the only supported culture, so a request asking for any other culture falls back to
    // it.
    o.SupportedCultures = o.SupportedUICultures = [culture];
});
// The pages' modules, served from beside the pages.
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "FrontEnd")),
    RequestPath = "/FrontEnd"
});
// Authentication must come before authorization, so the user is known when authorization runs;
// both come before the endpoints are mapped.
app.UseAuthentication();
app.UseAuthorization();
app.MapRazorPages();
app.MapControllers();
app.Run();
