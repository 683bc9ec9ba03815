namespace Domain.Entities
{
    // Tables the context declares but no job reads: only the key the model needs.

    public class NumberSequence
    {
        public int ID { get; set; }
    }

    public class ProductGroup
    {
        public int ID { get; set; }
    }

    public class FactorMoreInfo
    {
        public int ID { get; set; }
    }

    public class ExtraFactorEntity
    {
        public int ID { get; set; }
    }

    public class TypeExtraFactorEntity
    {
        public int ID { get; set; }
    }

    public class FinancialYearEntity
    {
        public int ID { get; set; }
    }

    public class StoreRecieptFactor
    {
        public int ID { get; set; }
    }
}
