/*
 * Shapes of the rubriques answer: a wrapper list of rubriques, each carrying its photos as
 * PageableItem entries.
 */
using CalroRo.Mobile.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalroRo.Mobile.Models
{
    public class Rubriques
    {
        /// <summary>
        /// RubriqueDetailPage reads an entry by position, at ID_Rubrique - 1, so this list's order
        /// matters.
        /// </summary>
        public ObservableCollection<Rubrique> rubriques { get; set; }
    }

    public class Rubrique
    {
        public string rubrique_id { get; set; }
        public string label { get; set; }
        public string image { get; set; }
        public string tel { get; set; }
        public SousRubriques images { get; set; }
    }

    public class SousRubriques
    {
        public List<PageableItem> photo_rb { get; set; }
    }
}
