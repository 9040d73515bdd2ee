using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using logger;
using RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;

namespace RepMetier
{
    /// <summary>
    /// Classe métier : un arbre de tables (NewClass) chargé de la base et sauvegardé
    /// par le réplicateur
    /// </summary>
    public class CMetier
    {
        /// <summary>
        /// Le contexte de construction de l'arbre : chaque TClassTables s'y inscrit
        /// </summary>
        public class ContexteCMetier
        {
            internal readonly List<TClassTables> Tables = new List<TClassTables>();
        }

        public class CheckDataEventArgs : EventArgs
        {
        }

        public class AvantSauvegardeEventArgs : EventArgs
        {
            public CMetier Metier { get; }

            public AvantSauvegardeEventArgs(CMetier Metier)
            {
                this.Metier = Metier;
            }
        }

        private ContexteCMetier _Arbre;

        /// <summary>
        /// Vrai : la sauvegarde part en un seul lot, appliqué en une transaction ;
        /// faux : chaque instruction part seule
        /// </summary>
        protected bool TransactionClient { get; set; } = true;

        protected RepPriorities RepPriorities { get; set; }

        /// <summary>
        /// Levé au début de la sauvegarde : les valeurs posées ici sont sauvegardées
        /// </summary>
        protected event EventHandler<AvantSauvegardeEventArgs> EvAvantSauvegarde;

        protected CMetier()
        {
        }

        protected virtual TClassTable[] NewClass(TClassTable Parent, CMetier.ContexteCMetier ContexteCMetier)
        {
            return new TClassTable[0];
        }

        /// <summary>
        /// Les codes d'erreur qui empêchent la sauvegarde
        /// </summary>
        public virtual List<int> ListCheckData(ContexteMetier ContexteMetier)
        {
            return new List<int>();
        }

        protected List<TClassTables> Tables
        {
            get
            {
                if (_Arbre == null)
                {
                    _Arbre = new ContexteCMetier();
                    NewClass(null, _Arbre);
                }
                return _Arbre.Tables;
            }
        }

        /// <summary>
        /// Vrai tant que la ligne de la table racine n'est pas en base
        /// </summary>
        public bool IsCreation()
        {
            TClassTables racine = Tables.FirstOrDefault();
            return racine == null || racine.Lignes.Count == 0 || racine.Lignes[0].Creation;
        }

        /// <summary>
        /// Charge les lignes de la table que désigne Where (colonnes lisibles seulement)
        /// </summary>
        protected void Load(ContexteMetier ContexteMetier, ChampWhere Where)
        {
            TClassTables table = Tables.First(t => string.Equals(t.RefTable.Table, Where.Table, StringComparison.OrdinalIgnoreCase));
            List<string> colonnes = new List<string>();
            ContexteMetier.SQLReader(string.Format(
                "SELECT column_name FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = '{0}' ORDER BY ordinal_position",
                Where.Table.ToLowerInvariant()), r => colonnes.Add(r.DataReader.GetString(0)));
            colonnes = colonnes.Where(table.Comportement.Lisible).ToList();
            table.Lignes.Clear();
            ContexteMetier.SQLReader(string.Format("SELECT {0} FROM {1} WHERE {2}", string.Join(", ", colonnes), Where.Table, Where.Where), r =>
            {
                TClassTable ligne = new TClassTable(table.Comportement);
                for (int i = 0; i < colonnes.Count; i++)
                    ligne.Valeurs[colonnes[i]] = r.DataReader.IsDBNull(i) ? null : r.DataReader.GetValue(i);
                table.Lignes.Add(ligne);
            });
        }

        /// <summary>
        /// Crée ou modifie en base, par le réplicateur, les colonnes écrivables modifiées
        /// </summary>
        public void Sauvegarde(ContexteMetier ContexteMetier, bool reload = false)
        {
            EvAvantSauvegarde?.Invoke(this, new AvantSauvegardeEventArgs(this));
            List<int> erreurs = ListCheckData(ContexteMetier);
            if (erreurs.Count > 0)
                throw new UEG_Exception(erreurs[0]);

            Instructions instructions = new Instructions();
            foreach (TClassTables table in Tables)
                foreach (TClassTable ligne in table.Lignes)
                {
                    if (ligne.Creation && ligne[table.Cle] == null)
                    {
                        object cle = NouvelleCle(ContexteMetier, table);
                        if (cle != null)
                            ligne[table.Cle] = cle;
                    }
                    Field[] champs = ligne.Modifiees.Where(c => table.Comportement.Ecrivable(c)
                            && (ligne.Creation || !string.Equals(c, table.Cle, StringComparison.OrdinalIgnoreCase)))
                        .Select(c => new Field(c.ToLowerInvariant(), ligne[c])).ToArray();
                    if (ligne.Creation)
                        instructions.Add(new InstructionInsert(table.RefTable.Table, champs));
                    else if (champs.Length > 0)
                        instructions.Add(new InstructionUpdate(table.RefTable.Table, champs, Convert.ToString(ligne[table.Cle], CultureInfo.InvariantCulture)));
                }

            foreach (Instructions lot in TransactionClient ? new[] { instructions } : instructions.Select(i => new Instructions { i }))
            {
                ContexteMetier.Envoyer(lot, RepPriorities);
            }
            foreach (TClassTables table in Tables)
                foreach (TClassTable ligne in table.Lignes)
                {
                    ligne.Creation = false;
                    ligne.Modifiees.Clear();
                }
            TClassTables racine = Tables.FirstOrDefault();
            if (reload && racine != null && racine.Lignes.Count > 0)
                Load(ContexteMetier, new ChampWhere(racine.RefTable.Table, string.Format("{0}::text IN ({1})", racine.Cle,
                    string.Join(", ", racine.Lignes.Select(l => "'" + Convert.ToString(l[racine.Cle], CultureInfo.InvariantCulture) + "'")))));
        }

        /// <summary>
        /// La clé d'une nouvelle ligne, tirée de la séquence de sa colonne no_&lt;table&gt; s'il y en a une
        /// </summary>
        protected static object NouvelleCle(ContexteMetier ContexteMetier, TClassTables table)
        {
            object cle = null;
            ContexteMetier.SQLReader(string.Format("SELECT nextval(pg_get_serial_sequence('{0}', '{1}'))", table.RefTable.Table, table.Cle),
                r => cle = r.DataReader.IsDBNull(0) ? null : r.DataReader.GetValue(0));
            return cle;
        }
    }

    /// <summary>
    /// Une action demandée sur des lignes existantes de la table T : chaque ligne
    /// ajoutée (AddNewClassTable) modifie, à la sauvegarde, la ligne de même clé
    /// </summary>
    public class MetierAction<T> : CMetier where T : TRefTable, new()
    {
        public TClassTable AddNewClassTable(params object[] Champs)
        {
            TClassTables table = Tables.First(t => t.RefTable is T);
            TClassTable ligne = table.NouvelleLigne();
            ligne.Creation = false;
            table.RefTable.AddNewClassTable(ligne, Champs);
            return ligne;
        }
    }
}
