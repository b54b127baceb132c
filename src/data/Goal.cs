namespace data
{
    /// <summary>
    /// Goal criteria that a breed reports, as GoalData names their types.
    /// </summary>
    public class Goal
    {
        public enum GoalCriteria
        {
            BREED_SPECIE = GoalData.TYPE_BREED_EXACT_BIRD,
            BREED = GoalData.TYPE_BREED,
            BREED_GENEID = GoalData.TYPE_BREED_Y_GENE_X_PAIR_Z_CAGE
        }
    }
}
