/*
 * Combines a memo's HTML with a signature fragment using HtmlAgilityPack. GetCleanSignature, which
 * AddStandardSignature calls, reduces a full HTML signature to the inner HTML of its body.
 * UpdateSignature puts a div holding the signature and an "original message" separator in front of
 * the memo. UpdateSignatureWithoutOriginalMessage puts the memo first, with the signature after it
 * inside the same div. Both call CheckHtmlDocument to choose the memo's form: a memo with a body
 * element is appended as markup, and any other memo has its text placed in a styled pre inside a
 * div.
 */
using System;
using System.Linq;
using HtmlAgilityPack;

namespace ValnoVio.Shared.Correspondence
{
     public class Signature
    {
         private const string BRNODE = "<br>";
         private const string DIVNODE = "<div>";
         private const string PRENODE = "<pre>";
         /// <summary>
         /// Separator paragraph that UpdateSignature places between the signature and the quoted
         /// memo.
         /// </summary>
         private const string ORIGINALMESSAGENODE = "<P>---------- original message ----------</P>";
         private const string BODYSEARCHTAG = "//body";
         private const string STYLE = "style";
         /// <summary>
         /// Inline style set on both the div and the pre that wrap a plain-text memo.
         /// </summary>
         private const string STANDARDFONTSTYLE = "font-family:'Times New Roman',serif; font-size:12pt;";
         
            /// <summary>
            /// Add standard signature for the Correspondence-textbox in UI
            /// </summary>
            /// <param name="signature">Standardsignature from WCT</param>
            /// <returns>Returns cleansignature</returns>
            public string AddStandardSignature (string signature)
            {
                return GetCleanSignature(signature);
            }

            /// <summary> 
            /// Adds the signature to the MemoHtml and the Originalmessage
            /// </summary>
            /// <param name="memoHtml">Html-String from the Memo</param>
            /// <param name="cleanSignatur">Signature for UI</param>
            /// <returns>Html-String</returns>
            public string UpdateSignature (string memoHtml, string cleanSignatur)
            {
                string memoString = string.Empty;

                var signatureStringDoc = new HtmlDocument();
                signatureStringDoc.LoadHtml(cleanSignatur);
                // XPath "." on the document node selects that node, so the whole parsed signature
                // is appended as one subtree.
                var signatureDoc = signatureStringDoc.DocumentNode.SelectSingleNode(".");

                //Load Html to doc
                var inputHtmlDoc = LoadHtmlDocument(memoHtml);
                var brNode = HtmlNode.CreateNode(BRNODE);
                var originalMessageNode = HtmlNode.CreateNode(ORIGINALMESSAGENODE);

                //Create structure for memo with signature
                if (inputHtmlDoc != null)
                {
                    //delete config
                    inputHtmlDoc.RemoveAllChildren();
                    // The root was just emptied, so the memo's content is taken from a fresh parse
                    // of memoHtml further down, not from this node. In this method the memo is
                    // appended to the root after maindiv, not inside it.
                    var maindiv = inputHtmlDoc.AppendChild(HtmlNode.CreateNode(DIVNODE));

                    maindiv.AppendChild(brNode);
                    maindiv.AppendChild(signatureDoc);
                    maindiv.AppendChild(brNode);
                    maindiv.AppendChild(originalMessageNode);
                    maindiv.AppendChild(brNode);

                    //Check if Htmldoc
                    if (CheckHtmlDocument(memoHtml))
                    {
                        //Add Memotext without config
                        var memoDoc = LoadHtmlDocument(memoHtml);

                        //Add Memo
                        inputHtmlDoc.AppendChild(memoDoc);
                    }
                    else
                    {
                        //Create strukture
                        var divNode = HtmlNode.CreateNode(DIVNODE);
                        divNode.Attributes.Add(STYLE, STANDARDFONTSTYLE);
                        // The pre receives memoDoc.InnerText, so the memo's tags are dropped and
                        // only its text is kept.
                        var preNode = HtmlNode.CreateNode(PRENODE);
                        preNode.Attributes.Add(STYLE, STANDARDFONTSTYLE);
                        divNode.ChildNodes.Add(preNode);

                        //Add Memotext without config
                        var memoDoc = LoadHtmlDocument(memoHtml);

                       //Add Memo
                        preNode.InnerHtml = memoDoc.InnerText;
                        inputHtmlDoc.AppendChild(divNode);
                    }

                    // The result is the root's InnerHtml. It stays the empty string only when
                    // LoadHtmlDocument returns null.
                    memoString = inputHtmlDoc.InnerHtml;
                }

                return memoString;
            }


            /// <summary> 
            /// Adds the signature to the MemoHtml(without original message)
            /// </summary>
            /// <param name="memoHtml">Html-String from the Memo in UI</param>
            /// <param name="cleanSignatur">Signature for UI</param>
            /// <returns>Html-String</returns>
            public string UpdateSignatureWithoutOriginalMessage(string memoHtml, string cleanSignatur)
            {
                string memoString = string.Empty;

                var signatureStringDoc = new HtmlDocument();
                signatureStringDoc.LoadHtml(cleanSignatur);
                var signatureDoc = signatureStringDoc.DocumentNode.SelectSingleNode(".");


                //Load Document to obj
                var inputHtmlDoc = LoadHtmlDocument(memoHtml);
                var brNode = HtmlNode.CreateNode(BRNODE);

                //Create structure for memo with signature
                if (inputHtmlDoc != null)
                {
                    //delete config
                    inputHtmlDoc.RemoveAllChildren();
                    // Unlike UpdateSignature, the memo goes inside maindiv, so the memo and the
                    // trailing signature share one wrapper div.
                    var maindiv = inputHtmlDoc.AppendChild(HtmlNode.CreateNode(DIVNODE));

     
                    //Check if Htmldoc
                    if (CheckHtmlDocument(memoHtml))
                    {
                        //Add Memotext without config
                        var memoDoc = LoadHtmlDocument(memoHtml);

                        //Add Memo
                        maindiv.AppendChild(memoDoc);
                    }
                    else
                    {
                        //Create strukture
                        var divNode = HtmlNode.CreateNode(DIVNODE);
                        divNode.Attributes.Add(STYLE, STANDARDFONTSTYLE);
                        var preNode = HtmlNode.CreateNode(PRENODE);
                        preNode.Attributes.Add(STYLE, STANDARDFONTSTYLE);
                        divNode.ChildNodes.Add(preNode);

                        //Add Memotext without config
                        var memoDoc = LoadHtmlDocument(memoHtml);

                       //Add Memo
                        preNode.InnerHtml = memoDoc.InnerText;
                        maindiv.AppendChild(divNode);
                    }


                    //Add Signature
                    maindiv.AppendChild(brNode);
                    // The signature comes after the memo here, framed by line breaks.
                    maindiv.AppendChild(signatureDoc);
                    maindiv.AppendChild(brNode);

                    memoString = inputHtmlDoc.InnerHtml;
                }

                return memoString;
            }

            /// <summary>
            /// True when the parsed markup contains at least one body element anywhere; markup
            /// without a body tag takes the plain-text path.
            /// </summary>
            private bool CheckHtmlDocument (string memoHtml)
            {
                var memoHtmlStringDoc = new HtmlDocument();
                memoHtmlStringDoc.LoadHtml(memoHtml);
                if (memoHtmlStringDoc.DocumentNode.SelectNodes(BODYSEARCHTAG) != null)
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// Each call parses memoHtml again and returns the new document's root, so nodes
            /// returned by separate calls are independent.
            /// </summary>
            private HtmlNode LoadHtmlDocument(string memoHtml)
            {
                var memoHtmlStringDoc = new HtmlDocument();
                memoHtmlStringDoc.LoadHtml(memoHtml);
                if (memoHtmlStringDoc.DocumentNode.SelectSingleNode(".") != null)
                    return memoHtmlStringDoc.DocumentNode.SelectNodes(".").First();
                else
                    return null;
            }

            /// <summary>
            /// Returns signature without style-tag
            /// </summary>
            /// <param name="signatureHtml">The signatures body.innerhtml (including text)</param>
            /// <returns>The signature</returns>
            public string GetCleanSignature(string signatureHtml)
            {
                var signatureStringDoc = new HtmlDocument();
                signatureStringDoc.LoadHtml(signatureHtml);


                // "//body" searches the whole document and takes the first match. Example:
                // "<html><body><b>X</b></body></html>" gives "<b>X</b>". Input without a body
                // element is returned unchanged.
                var signatureDoc = signatureStringDoc.DocumentNode.SelectSingleNode(BODYSEARCHTAG);
                if (signatureDoc != null)
                    signatureHtml = signatureDoc.InnerHtml;

                return signatureHtml;
            }
    }

}
