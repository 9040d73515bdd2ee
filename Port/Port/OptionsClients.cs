/*
 * Carries client selection options for printing: a quantity, a postal-code sort flag, and
 * IN_No_Carte. IN_No_Carte holds either a card number given directly or, from the filter
 * constructor, the text of an SQL query that selects one card per matching member.
 */
namespace Port
{
	public class OptionClients
	{
		public string IN_No_Carte = "";
		public int Qte = 1;
		public bool TrieCodePostal;

		public OptionClients() { }

		public OptionClients(string IN_No_Carte)
				: this()
		{
			this.IN_No_Carte = IN_No_Carte;
		}

		/// <summary>
		/// For each member passing the filter, the query keeps the first non-quarantined card
		/// ordered by validity date, then emission date. Cards without a validity date sort last
		/// through COALESCE. array_accum gathers the ordered cards and [1] takes the first. An
		/// empty SQLFilter selects all members.
		/// </summary>
		public OptionClients(Filters.FilterComponent FilterComponent, bool TrieCodePostal)
				: this()
		{
			this.TrieCodePostal = TrieCodePostal;
			string swhere = FilterComponent.SQLFilter;
			System.Text.StringBuilder request = new System.Text.StringBuilder();
			request.Append("SELECT (array_accum(tmp.no_carte) :: bigint[])[1] ");
			request.Append("FROM");
			request.Append("(");
			request.Append("SELECT c.no_carte, no_membre ");
			request.Append("FROM carte AS c ");
			request.Append("WHERE c.quarantaine = 0 AND c.no_membre IN((");
			request.Append("SELECT no_membre FROM membre");
			if (swhere != "")
			{
				request.Append(" WHERE ");
				request.Append(swhere);
			}
			request.Append(")) ");
			request.Append("ORDER BY no_membre, COALESCE(c.date_validite, '3999-12-31') ASC,  c.date_emit");
			request.Append(") AS tmp ");
			request.Append("GROUP BY tmp.no_membre");
			IN_No_Carte = request.ToString();
		}
	}
}
