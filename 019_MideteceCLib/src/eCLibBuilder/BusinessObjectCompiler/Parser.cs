/*
 * Builds a tree of Statement objects from a token list by recursive descent, reading each token as
 * lowercase text through one shared cursor. Parse resets the cursor and stores the tree in Result,
 * which holds only the latest parse. Each statement keyword selects a builder that reads that
 * statement's fields and leaves the cursor on the last token it used. ParseStatement then chains
 * any tokens that remain into right-nested Sequence nodes. Optional clauses are probed by stepping
 * one token forward and stepping back when the keyword does not match.
 */
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    public class Parser
    {
        private System.Collections.Generic.List<object> tokens_;
        /// <summary>
        /// Cursor into tokens_. Builders advance it before reading each token and return with it on
        /// the last token they consumed, which is the position ParseStatement relies on.
        /// </summary>
        private int index;
        private Statement result;
        private const string iscommand = "=";
        private const string quotecommand = "'";
        public Statement Result
        {
            get { return this.result; }
        }
        /// <summary>
        /// The list is held by reference, so changing it while parsing changes what the parser
        /// reads.
        /// </summary>
        public void Parse(System.Collections.Generic.List<object> tokens)
        {
            this.index = 0;
            this.tokens_ = tokens;
            this.result = this.ParseStatement();
        }
        private string Tokens
        {
            // Reads the current token through the list indexer, so an index at or past Count
            // throws ArgumentOutOfRangeException.
            get { return this.tokens_[this.index].ToString().ToLower(); }
        }
        private Statement ParseStatement()
        {
            Statement result = this.ParseStatementPlain();
            // The chain continues only when at least one token follows the current one. For
            // example, with tokens key k1 key k2 (Count 4), the first Key leaves index at 1 and 1
            // < 3 starts a Sequence. The second Key leaves index at 3, and 3 < 3 ends the chain,
            // giving Sequence(Key k1, Key k2).
            if (this.index < this.tokens_.Count - 1)
            {
                result = this.CreateSequence(result);
            }
            return result;
        }
        private Statement ParseStatementPlain()
        {
            // This is reached when a builder stepped past the last token. For example, the tokens
            // relation r (Count 2) move index to 2 before the first nested statement.
            if (this.index == this.tokens_.Count)
            {
                throw new System.Exception("Index Error, Statement expected.");
            }
            Statement result;
            // The token is lowercased before it is compared, and each keyword is accepted in its
            // long or short form.
            if (this.Tokens == GetDatenObject.LangBezeichnung || this.Tokens == GetDatenObject.KurzBezeichnung)
            {
                result = this.CreateGetDatenObjectStatement();
            }
            else if (this.Tokens == UpdateDatenObject.LangBezeichnung || this.Tokens == UpdateDatenObject.KurzBezeichnung)
            {
                result = this.CreateUpdateDatenObjectStatement();
            }
            else if (this.Tokens == HilfsDatenObject.LangBezeichnung || this.Tokens == HilfsDatenObject.KurzBezeichnung)
            {
                result = this.CreateHilfsDatenObjectStatement();
            }
            else if (this.Tokens == LanguageDatenObject.LangBezeichnung || this.Tokens == LanguageDatenObject.KurzBezeichnung)
            {
                result = this.CreateLanguageDatenObjectStatement();
            }
            else if (this.Tokens == Key.LangBezeichnung || this.Tokens == Key.KurzBezeichnung)
            {
                result = this.CreateKeyStatement();
            }
            else if (this.Tokens == Relation.KurzBezeichnung || this.Tokens == Relation.LangBezeichnung)
            {
                result = this.CreateRelationStatement();
            }
            else
            {
                throw new System.Exception("No Command found");
            }
            return result;
        }
        private Statement CreateSequence(Statement result)
        {
            Sequence sequence = new Sequence();
            sequence.FirstStatement = result;
            // Moves from the last token of the first statement onto the keyword of the next one.
            this.index++;
            sequence.SecondStatement = this.ParseStatement();
            result = sequence;
            return result;
        }
        private Statement CreateRelationStatement()
        {
            this.index++;
            Relation relation = new Relation();
            // A Relation is its keyword and name followed by four complete plain statements, for
            // example relation r get a key ka get b key kb (10 tokens). They are parsed with
            // ParseStatementPlain, so none of them can absorb the following tokens into a
            // Sequence.
            relation.RelationName = this.ParseExpression();
            this.index++;
            relation.FirstDataObject = this.ParseStatementPlain();
            this.index++;
            relation.FirstKey = this.ParseStatementPlain();
            this.index++;
            relation.SecondDataObject = this.ParseStatementPlain();
            this.index++;
            relation.SecondKey = this.ParseStatementPlain();
            return relation;
        }
        private Statement CreateKeyStatement()
        {
            this.index++;
            Key key = new Key();
            key.KeyName = this.ParseExpression();
            return key;
        }
        private Statement CreateLanguageDatenObjectStatement()
        {
            this.index++;
            LanguageDatenObject languageDataObject = new LanguageDatenObject();
            languageDataObject.ObjectName = this.ParseExpression();
            return languageDataObject;
        }

        private Statement CreateHilfsDatenObjectStatement()
        {
            this.index++;
            Statement result;
            HilfsDatenObject hilfsDataObject = new HilfsDatenObject();
            hilfsDataObject.ObjectName = this.ParseExpression();
            // The HasNull clause is probed only when a token follows the name.
            if (!this.Endreached())
            {
                this.index++;
                // When the peeked token is not the HasNull keyword, the cursor is stepped back so
                // the caller sees that token as the start of the next statement.
                if(this.ParseExpression().ToString().ToLower() == HasNull.KurzBezeichnung || this.ParseExpression().ToString().ToLower() == HasNull.LangBezeichnung)
                {
                    this.index++;
                    if (this.ParseExpression() == iscommand)
                    {
                        this.index++;
                        // bool.Parse accepts only true or false (case-insensitive) and throws
                        // FormatException for any other text.
                        hilfsDataObject.HasNullObject = new HasNull(bool.Parse(this.ParseExpression()));

                    }
                    else
                        throw new System.Exception("Index Error, = missing.");
                }
                else
                    this.index--;
            }
            result = hilfsDataObject;
            return result;
        }
        private Statement CreateUpdateDatenObjectStatement()
        {
            this.index++;
            Statement result;
            UpdateDatenObject updateDataObject = new UpdateDatenObject();
            updateDataObject.ObjectName = this.ParseExpression();
            if (!this.Endreached())
            {
                this.index++;
                // The optional clause must arrive as five separate tokens: the tablename keyword,
                // =, a quote, the name and a closing quote. The name is stored lowercased because
                // ParseExpression lowercases it.
                if (this.ParseExpression().ToString().ToLower() == Tablename.KurzBezeichnung || this.ParseExpression().ToString().ToLower() == Tablename.LangBezeichnung)
                {
                    this.index++;
                    if (this.ParseExpression() == iscommand)
                    {
                        this.index++;
                        if (this.ParseExpression() == quotecommand)
                        {
                            this.index++;
                            updateDataObject.TableName = new Tablename(this.ParseExpression());
                            this.index++;
                            if (this.ParseExpression() != quotecommand)
                                throw new System.Exception("Index Error, ' missing.");
                        }
                        else
                            throw new System.Exception("Index Error, ' missing.");
                    }
                    else
                        throw new System.Exception("Index Error, = missing.");
                }
                else
                    this.index--;
            }
            result = updateDataObject;
            return result;
        }
        private Statement CreateGetDatenObjectStatement()
        {
            this.index++;
            Statement result;
            GetDatenObject getDataObject = new GetDatenObject();
            getDataObject.ObjectName = this.ParseExpression();
            if (!this.Endreached())
            {
                this.index++;
                // This follows the same layout as the update builder. A non-matching token is
                // handed back through the step back below.
                if (this.ParseExpression().ToString().ToLower() == Tablename.KurzBezeichnung || this.ParseExpression().ToString().ToLower() == Tablename.LangBezeichnung)
                {
                    this.index++;
                    if (this.ParseExpression() == iscommand)
                    {
                        this.index++;
                        if (this.ParseExpression() == quotecommand)
                        {
                            this.index++;
                            getDataObject.TableName = new Tablename(this.ParseExpression());
                            this.index++;
                            if (this.ParseExpression() != quotecommand)
                                throw new System.Exception("Index Error, ' missing.");
                        }
                        else
                            throw new System.Exception("Index Error, ' missing.");
                    }
                    else
                        throw new System.Exception("Index Error, = missing.");
                }
                else
                    this.index--;
            }
            result = getDataObject;
            return result;
        }
        private string ParseExpression()
        {
            // Every name, flag and table name the builders store passes through here, so all of
            // them end up lowercase.
            string exp = this.tokens_[this.index].ToString();
            return exp.ToString().ToLower();
        }
        private bool Endreached()
        {
            // Returns true when the cursor is on the last token or beyond it, meaning there is
            // nothing left to peek at.
            if (this.tokens_.Count > this.index + 1)
                return false;
            else
                return true;
        }
    }
}
