/*
 * Builds the Entity Framework Core model for the application database on top of the ASP.NET Core
 * Identity schema. The DbSet properties expose writable tables and read-only SQL views.
 * OnModelCreating maps each type to its table or view, sets the keys, and declares keyless result
 * types that only raw SQL can fill. The Identity setup from the base class runs first, then the
 * custom configuration classes, then the inline mappings. QueryContext derives from this class and
 * reuses its model and options.
 */
using Domain.Entities;
using Domain.Entities.Single;
using Domain.Entities.Views;
using Infrastructure.DataAccessManager.EFCore.Configurations;
using Infrastructure.SecurityManager.AspNetIdentity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace Infrastructure.DataAccessManager.EFCore.Contexts
{
    /// <summary>
    /// Inherits the Identity tables for users, roles, claims, logins and tokens, along with their
    /// mappings, so those sets exist here without being declared.
    /// </summary>
    public class DataContext : IdentityDbContext
    {
        /// <summary>
        /// The options are typed for DataContext, so a derived context such as QueryContext must be
        /// built from the same DbContextOptions&lt;DataContext&gt; registration.
        /// </summary>
        public DataContext(DbContextOptions<DataContext> options) : base(options) { }

        public DbSet<Users> Users { get; set; }
        public DbSet<FileImage> FileImage { get; set; }
        public DbSet<FileDocument> FileDocument { get; set; }
        public DbSet<CodingCategory> CodingCategory { get; set; }
        public DbSet<Coding> Coding { get; set; }
        public DbSet<NumberSequence> NumberSequence { get; set; }
        public DbSet<ProductGroup> ProductGroup { get; set; }
        public DbSet<FinancialYear> FinancialYear { get; set; }
        public DbSet<HesabBankShakhsiView> HesabBankShakhsiView { get; set; }
        /// <summary>
        /// Two different HesabView types map to a view named HesabView. This one has the key ID and
        /// can be tracked; the next one is keyless and read-only. Only the property names tell them
        /// apart.
        /// </summary>
        public DbSet<Domain.Entities.HesabView> HesabView { get; set; }
        public DbSet<Domain.Entities.Views.HesabView> HesabViews { get; set; }
        public DbSet<AppUser> AppUsers { get; set; }
        public DbSet<Factor> Factors { get; set; }
        public DbSet<FactorMoreInfo> FactorMoreInfos { get; set; }
        public DbSet<FactorDetail> FactorDetails { get; set; }
        public DbSet<ExtraFactorEntity> ExtraFactors { get; set; }
        public DbSet<TypeExtraFactorEntity> TypeExtraFactors { get; set; }
        public DbSet<FinancialYearEntity> FinancialYears { get; set; }
        public DbSet<StoreReceipt> StoreReceipts { get; set; }
        public DbSet<StoreReceiptDetail> StoreReceiptDetails { get; set; }
        public DbSet<StoreRecieptFactor> StoreRecieptFactors { get; set; }
        public DbSet<AccDocument> AccDocuments { get; set; }
        public DbSet<AccDocumentDetail> AccDocumentDetails { get; set; }
        public DbSet<AccDocumentFactorGhabz> AccDocumentFactorGhabzs { get; set; }
        public DbSet<KalaView> KalaViews { get; set; }
        public DbSet<KalaPriceShowView> KalaPriceShowViews { get; set; }
        public DbSet<KalaUnitView> KalaUnitViews { get; set; }
        public DbSet<KalaUnitConversionView> KalaUnitConversionViews { get; set; }
        public DbSet<SettingListView> SettingListViews { get; set; }
        public DbSet<SettingView> SettingsViews { get; set; }
        public DbSet<WaybillHeaderRow> WaybillHeaderRows { get; set; }
        public DbSet<GroupKala> GroupKalas { get; set; }
        public DbSet<KalaGroups> KalaGroups { get; set; }
        public DbSet<KalaPriceView> KalaPriceViews { get; set; }
        /// <summary>
        /// The null! initialiser only silences nullable warnings, because DbContext assigns its
        /// DbSet properties when it is constructed.
        /// </summary>
        public DbSet<Ghabz> Ghabzs { get; set; } = null!;
        public DbSet<ChequeStateGhabz> ChequeStateGhabzs { get; set; }
        public DbSet<GhabzDetail> GhabzDetails { get; set; } = null!;
        public DbSet<Pose> Poses { get; set; } = null!;
        public DbSet<Tablet> Tablets { get; set; } = null!;
        public DbSet<FactorView> FactorViews { get; set; } = null!;
        public DbSet<StoreReceiptView> StoreReceiptViews { get; set; } = null!;

        /// <summary>
        /// EF Core builds this model once per context type and caches it, so it does not run for
        /// each context instance.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // This call must stay first because it sets up the Identity keys and tables, and later
            // calls may refine those mappings. Without it, the Identity entities have no keys and
            // model validation fails.
            base.OnModelCreating(modelBuilder);

            modelBuilder.ApplyConfiguration(new ApplicationUserConfiguration());
            // These keyless types have no DbSet. They exist so that Set<T>().FromSqlRaw can
            // materialise raw query results, and SaveChanges cannot write them.
            modelBuilder.Entity<SingleEntity>().HasNoKey();
            modelBuilder.Entity<CheckHesabEntity>().HasNoKey();
            modelBuilder.ApplyConfiguration(new CodingConfiguration());
            modelBuilder.ApplyConfiguration(new CodingCategoryConfiguration());

            // This keyed mapping gives no schema, so the default schema applies. The key ID lets
            // EF track its rows and resolve their identity.
            modelBuilder.Entity<Domain.Entities.HesabView>().ToView("HesabView").HasKey(x => x.ID);

            // Queries on keyless views return untracked rows, and SaveChanges cannot write them.
            // Each name must match a view in the dbo schema.
            modelBuilder.Entity<Domain.Entities.Views.HesabView>(e => { e.HasNoKey(); e.ToView("HesabView", "dbo"); });
            modelBuilder.Entity<KalaView>(e => { e.HasNoKey(); e.ToView("KalaView", "dbo"); });
            modelBuilder.Entity<KalaPriceShowView>(e => { e.HasNoKey(); e.ToView("KalaPriceShowView", "dbo"); });
            modelBuilder.Entity<KalaUnitView>(e => { e.HasNoKey(); e.ToView("KalaUnitView", "dbo"); });
            modelBuilder.Entity<KalaUnitConversionView>(e => { e.HasNoKey(); e.ToView("KalaUnitConversionView", "dbo"); });
            modelBuilder.Entity<SettingListView>(e => { e.HasNoKey(); e.ToView("SettingListView", "dbo"); });
            // The mapped view name is SettingsView, which is not the same as the class name.
            modelBuilder.Entity<SettingView>(e => { e.HasNoKey(); e.ToView("SettingsView", "dbo"); });
            // ToView(null) gives WaybillHeaderRow no table or view of its own, so its rows come
            // only from a raw SQL query supplied by the caller.
            modelBuilder.Entity<WaybillHeaderRow>(e => { e.HasNoKey(); e.ToView(null); });
            modelBuilder.Entity<GroupKala>(e => { e.ToTable("GroupKala", "dbo"); e.HasKey(x => x.ID); });
            // This is a composite key: each pair of GroupKalaID and KalaID can occur once. For
            // example, group 3 with item 10 is one row, and adding that pair again conflicts when
            // tracking or inserting.
            modelBuilder.Entity<KalaGroups>(e => { e.ToTable("KalaGroups", "dbo"); e.HasKey(x => new { x.GroupKalaID, x.KalaID }); });
            modelBuilder.Entity<KalaPriceView>(e => { e.HasNoKey(); e.ToView("KalaPriceView", "dbo"); });

            modelBuilder.Entity<Ghabz>(e =>
            {
                e.ToTable("Ghabz", "dbo");
                e.HasKey(x => x.ID);
            });
            // The table name is GhabzDetails, in the plural, while the entity name is singular.
            modelBuilder.Entity<GhabzDetail>(e =>
            {
                e.ToTable("GhabzDetails", "dbo");
                e.HasKey(x => x.ID);
            });

            modelBuilder.Entity<Pose>(e =>
            {
                e.ToTable("Pose", "dbo");
                e.HasKey(x => x.ID);
            });

            modelBuilder.Entity<ChequeStateGhabz>(e =>
            {
                e.ToTable("ChequeStateGhabz", "dbo");
                e.HasKey(x => x.ID);
            });
            modelBuilder.Entity<FactorView>(e =>
            {
                e.HasNoKey();
                e.ToView("FactorView", "dbo");
            });

            modelBuilder.Entity<StoreReceiptView>(e =>
            {
                e.HasNoKey();
                e.ToView("StoreReceiptView", "dbo");
            });
            modelBuilder.Entity<Tablet>(e =>
            {
                e.ToTable("Tablet", "dbo");
                // Tablet's key property is Id, not the ID used by the other tables here.
                e.HasKey(x => x.Id);
            });
            // This is another keyless type with no DbSet, filled only through raw SQL.
            modelBuilder.Entity<SingleEntityString>().HasNoKey();
        }
    }
}
