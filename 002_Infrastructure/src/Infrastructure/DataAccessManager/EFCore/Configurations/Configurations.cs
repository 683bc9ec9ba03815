/*
 * EF Core table mappings: ApplicationUser goes to AspNetUsers in the default schema, while Coding
 * and CodingCategory go to the dbo schema with ID named as the key.
 */
using Domain.Entities;
using Infrastructure.SecurityManager.AspNetIdentity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infrastructure.DataAccessManager.EFCore.Configurations
{
    public class ApplicationUserConfiguration : IEntityTypeConfiguration<ApplicationUser>
    {
        public void Configure(EntityTypeBuilder<ApplicationUser> builder)
        {
            builder.ToTable("AspNetUsers");
        }
    }

    public class CodingConfiguration : IEntityTypeConfiguration<Coding>
    {
        public void Configure(EntityTypeBuilder<Coding> builder)
        {
            builder.ToTable("Coding", "dbo");
            // HasKey makes ID the primary key explicitly instead of leaving it to naming
            // conventions.
            builder.HasKey(x => x.ID);
        }
    }

    public class CodingCategoryConfiguration : IEntityTypeConfiguration<CodingCategory>
    {
        public void Configure(EntityTypeBuilder<CodingCategory> builder)
        {
            builder.ToTable("CodingCategory", "dbo");
            builder.HasKey(x => x.ID);
        }
    }
}
