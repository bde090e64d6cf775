/*
 * Holds one title-similarity result: the article title, its overall degree, and a score for each
 * key.
 */
using System.Collections.Generic;


namespace JalbeFen.Entity
{
    public class OriginalCheckTitleSimilar
    {
        public string ArticleTile { get; set; }

        public double SimilarDegree { get; set; }

        public IDictionary<string, double> TitlePlantform { get; set; }
    }
}
