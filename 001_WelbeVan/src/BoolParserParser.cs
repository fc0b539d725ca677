using Antlr.Runtime;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

using IDictionary	= System.Collections.IDictionary;
using Hashtable 	= System.Collections.Hashtable;


using Antlr.Runtime.Tree;
using RewriteRuleNodeStream 		= Antlr.Runtime.Tree.RewriteRuleNodeStream;
using RewriteRuleSubtreeStream 		= Antlr.Runtime.Tree.RewriteRuleSubtreeStream;
using RewriteRuleTokenStream 		= Antlr.Runtime.Tree.RewriteRuleTokenStream;
/** Generated from: J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g
 * 
 * The parser BoolParserParser

 * The AST Tree

 */
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.4")]
public class BoolParserParser : Parser {
	internal static readonly string[] tokenNames = new string[] {
		"<invalid>", "<EOR>", "<DOWN>", "<UP>", "AND", "LEFT_PAREN", "OR", "RIGHT_PAREN", "WHITESPACE", "WORD"
	};

	private static readonly bool[] decisionCanBacktrack = new bool[0];

	    public const int EOF=-1;
	    public const int AND=4;
	    public const int LEFT_PAREN=5;
	    public const int OR=6;
	    public const int RIGHT_PAREN=7;
	    public const int WHITESPACE=8;
	    public const int WORD=9;

	private ITreeAdaptor adaptor = new CommonTreeAdaptor();

		public BoolParserParser(ITokenStream input)
	: this(input, new RecognizerSharedState()) {
	}

	public BoolParserParser(ITokenStream input, RecognizerSharedState state): base(input, state) {
		this.OnCreated();
	}


		public ITreeAdaptor TreeAdaptor
		{
		    get { return this.adaptor; }
		    set {
		    	this.adaptor = value;
		    }
		} 

    public override string[] TokenNames {
		get { return BoolParserParser.tokenNames; }
    }

    public override string GrammarFileName {
		get { return "J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g"; }
    }



	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void OnCreated()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule(string ruleName, int ruleIndex)
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule(string ruleName, int ruleIndex)
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_expression()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_expression()
	{
	}

	// $ANTLR start "expression"
	// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:16:1: expression : or_expression ;
	[GrammarRule("expression")]
	public AstParserRuleReturnScope<object, IToken> expression()
	{
		EnterRule_expression();
		EnterRule("expression", 1);
		TraceIn("expression", 1);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> or_expression1 = default(AstParserRuleReturnScope<object, IToken>);


		try
		{
			DebugEnterRule(GrammarFileName, "expression");
			DebugLocation(16, 1);
		// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:16:11: ( or_expression )
		DebugEnterAlt(1);
		// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:16:13: or_expression
		{
			root_0 = (object)adaptor.Nil();

			DebugLocation(16, 13);
			PushFollow(Follow._or_expression_in_expression177);
			or_expression1 = or_expression();
			PopFollow();

			adaptor.AddChild(root_0, or_expression1.Tree);

			}

			retval.Stop = input.LT(-1);
			DebugLocation(16, 25);

		retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
			DebugLocation(16, 36);

		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input, e);
		retval.Tree = (object)adaptor.ErrorNode(input, (IToken)retval.Start, input.LT(-1), e);
		}
		finally
		{
			TraceOut("expression", 1);
			LeaveRule("expression", 1);
			LeaveRule_expression();
			DebugExitRule(GrammarFileName, "expression");
		}
		DebugLocation(16, 38);
		return retval;

	}
	// $ANTLR end "expression"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_or_expression()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_or_expression()
	{
	}

	// $ANTLR start "or_expression"
	// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:1: or_expression : and_expression ( OR and_expression )* ;
	[GrammarRule("or_expression")]
	private AstParserRuleReturnScope<object, IToken> or_expression()
	{
		EnterRule_or_expression();
		EnterRule("or_expression", 2);
		TraceIn("or_expression", 2);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken OR3 = default(IToken);
		AstParserRuleReturnScope<object, IToken> and_expression2 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> and_expression4 = default(AstParserRuleReturnScope<object, IToken>);

		object OR3_tree = default(object);

		try
		{
			DebugEnterRule(GrammarFileName, "or_expression");
			DebugLocation(18, 1);
		// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:14: ( and_expression ( OR and_expression )* )
		DebugEnterAlt(1);
		// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:17: and_expression ( OR and_expression )*
		{
			root_0 = (object)adaptor.Nil();

			DebugLocation(18, 17);
			PushFollow(Follow._and_expression_in_or_expression184);
			and_expression2 = and_expression();
			PopFollow();

			adaptor.AddChild(root_0, and_expression2.Tree);
			DebugLocation(18, 31);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:31: ( OR and_expression )*
			try { DebugEnterSubRule(3);
			while (true)
			{
				int alt3 = 2;
				try
				{
					DebugEnterDecision(3, false);
					int LA3_0 = input.LA(1);

					if ((LA3_0 == OR))
					{
						alt3 = 1;
					}


				}
				finally
				{
					DebugExitDecision(3);
				}
				if (alt3 != 1)
					break;

				DebugEnterAlt(1);
				// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:18:33: OR and_expression
				{
					DebugLocation(18, 33);
					OR3=(IToken)Match(input,OR,Follow._OR_in_or_expression187); 
					OR3_tree = (object)adaptor.Create(OR3);
					root_0 = (object)adaptor.BecomeRoot(OR3_tree, root_0);

					DebugLocation(18, 37);
					PushFollow(Follow._and_expression_in_or_expression190);
					and_expression4 = and_expression();
					PopFollow();

					adaptor.AddChild(root_0, and_expression4.Tree);

				}
			}

			} finally { DebugExitSubRule(3); }


			}

			retval.Stop = input.LT(-1);
			DebugLocation(18, 55);

		retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
			DebugLocation(18, 66);

		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input, e);
		retval.Tree = (object)adaptor.ErrorNode(input, (IToken)retval.Start, input.LT(-1), e);
		}
		finally
		{
			TraceOut("or_expression", 2);
			LeaveRule("or_expression", 2);
			LeaveRule_or_expression();
			DebugExitRule(GrammarFileName, "or_expression");
		}
		DebugLocation(18, 68);
		return retval;

	}
	// $ANTLR end "or_expression"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_and_expression()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_and_expression()
	{
	}

	// $ANTLR start "and_expression"
	// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:20:1: and_expression : condition ( AND condition )* ;
	[GrammarRule("and_expression")]
	private AstParserRuleReturnScope<object, IToken> and_expression()
	{
		EnterRule_and_expression();
		EnterRule("and_expression", 3);
		TraceIn("and_expression", 3);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken AND6 = default(IToken);
		AstParserRuleReturnScope<object, IToken> condition5 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> condition7 = default(AstParserRuleReturnScope<object, IToken>);

		object AND6_tree = default(object);

		try
		{
			DebugEnterRule(GrammarFileName, "and_expression");
			DebugLocation(20, 1);
		// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:20:16: ( condition ( AND condition )* )
		DebugEnterAlt(1);
		// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:20:18: condition ( AND condition )*
		{
			root_0 = (object)adaptor.Nil();

			DebugLocation(20, 18);
			PushFollow(Follow._condition_in_and_expression199);
			condition5 = condition();
			PopFollow();

			adaptor.AddChild(root_0, condition5.Tree);
			DebugLocation(20, 28);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:20:28: ( AND condition )*
			try { DebugEnterSubRule(5);
			while (true)
			{
				int alt5 = 2;
				try
				{
					DebugEnterDecision(5, false);
					int LA5_0 = input.LA(1);

					if ((LA5_0 == AND))
					{
						alt5 = 1;
					}


				}
				finally
				{
					DebugExitDecision(5);
				}
				if (alt5 != 1)
					break;

				DebugEnterAlt(1);
				// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:20:30: AND condition
				{
					DebugLocation(20, 30);
					AND6=(IToken)Match(input,AND,Follow._AND_in_and_expression202); 
					AND6_tree = (object)adaptor.Create(AND6);
					root_0 = (object)adaptor.BecomeRoot(AND6_tree, root_0);

					DebugLocation(20, 36);
					PushFollow(Follow._condition_in_and_expression205);
					condition7 = condition();
					PopFollow();

					adaptor.AddChild(root_0, condition7.Tree);

				}
			}

			} finally { DebugExitSubRule(5); }


			}

			retval.Stop = input.LT(-1);
			DebugLocation(20, 52);

		retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
			DebugLocation(20, 63);

		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input, e);
		retval.Tree = (object)adaptor.ErrorNode(input, (IToken)retval.Start, input.LT(-1), e);
		}
		finally
		{
			TraceOut("and_expression", 3);
			LeaveRule("and_expression", 3);
			LeaveRule_and_expression();
			DebugExitRule(GrammarFileName, "and_expression");
		}
		DebugLocation(20, 65);
		return retval;

	}
	// $ANTLR end "and_expression"

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void EnterRule_condition()
	{
	}

	[System.Diagnostics.Conditional("ANTLR_TRACE")]
	protected virtual void LeaveRule_condition()
	{
	}

	// $ANTLR start "condition"
	// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:22:1: condition : ( WORD | LEFT_PAREN ! expression RIGHT_PAREN !);
	[GrammarRule("condition")]
	private AstParserRuleReturnScope<object, IToken> condition()
	{
		EnterRule_condition();
		EnterRule("condition", 4);
		TraceIn("condition", 4);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken WORD8 = default(IToken);
		IToken LEFT_PAREN9 = default(IToken);
		IToken RIGHT_PAREN11 = default(IToken);
		AstParserRuleReturnScope<object, IToken> expression10 = default(AstParserRuleReturnScope<object, IToken>);

		object WORD8_tree = default(object);

		try
		{
			DebugEnterRule(GrammarFileName, "condition");
			DebugLocation(22, 1);
		try { DebugEnterSubRule(6);
		int alt6 = 2;
		try
		{
			DebugEnterDecision(6, false);
			int LA6_0 = input.LA(1);

			if ((LA6_0 == WORD))
			{
				alt6 = 1;
			}
			else if ((LA6_0 == LEFT_PAREN))
			{
				alt6 = 2;
			}
			else
			{
				NoViableAltException nvae_d6s0 =
					new NoViableAltException("", 3, 0, input);

				DebugRecognitionException(nvae_d6s0);
				throw nvae_d6s0;
			}
		}
		finally
		{
			DebugExitDecision(6);
		}
		switch (alt6)
		{
		case 1:
			DebugEnterAlt(1);
			// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:22:11: WORD
			{
				root_0 = (object)adaptor.Nil();

				DebugLocation(22, 11);
				WORD8=(IToken)Match(input,WORD,Follow._WORD_in_condition214); 
				WORD8_tree = (object)adaptor.Create(WORD8);
				adaptor.AddChild(root_0, WORD8_tree);

				}
				break;
			case 2:
				DebugEnterAlt(2);
				// J:\\GD\\Projects\\183\\WelbeVan\\BoolParser\\BoolParser.g:23:4: LEFT_PAREN ! expression RIGHT_PAREN !
				{
					root_0 = (object)adaptor.Nil();

					DebugLocation(23, 16);
					LEFT_PAREN9=(IToken)Match(input,LEFT_PAREN,Follow._LEFT_PAREN_in_condition218); 
					DebugLocation(23, 28);
					PushFollow(Follow._expression_in_condition221);
					expression10 = expression();
					PopFollow();

					adaptor.AddChild(root_0, expression10.Tree);
					DebugLocation(23, 39);
					RIGHT_PAREN11=(IToken)Match(input,RIGHT_PAREN,Follow._RIGHT_PAREN_in_condition223); 

					}
					break;

			}
		} finally { DebugExitSubRule(6); }

			retval.Stop = input.LT(-1);
			DebugLocation(24, 1);

		retval.Tree = (object)adaptor.RulePostProcessing(root_0);
		adaptor.SetTokenBoundaries(retval.Tree, (IToken)retval.Start, (IToken)retval.Stop);
			DebugLocation(24, 12);

		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input, e);
		retval.Tree = (object)adaptor.ErrorNode(input, (IToken)retval.Start, input.LT(-1), e);
		}
		finally
		{
			TraceOut("condition", 4);
			LeaveRule("condition", 4);
			LeaveRule_condition();
			DebugExitRule(GrammarFileName, "condition");
		}
		DebugLocation(24, 14);
		return retval;

	}
	// $ANTLR end "condition"


	#region Follow sets
	private static class Follow {
		public static readonly BitSet _or_expression_in_expression177 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _and_expression_in_or_expression184 = new BitSet(new ulong[]{0x42UL});
		public static readonly BitSet _OR_in_or_expression187 = new BitSet(new ulong[]{0x220UL});
		public static readonly BitSet _and_expression_in_or_expression190 = new BitSet(new ulong[]{0x42UL});
		public static readonly BitSet _condition_in_and_expression199 = new BitSet(new ulong[]{0x12UL});
		public static readonly BitSet _AND_in_and_expression202 = new BitSet(new ulong[]{0x220UL});
		public static readonly BitSet _condition_in_and_expression205 = new BitSet(new ulong[]{0x12UL});
		public static readonly BitSet _WORD_in_condition214 = new BitSet(new ulong[]{0x2UL});
		public static readonly BitSet _LEFT_PAREN_in_condition218 = new BitSet(new ulong[]{0x220UL});
		public static readonly BitSet _expression_in_condition221 = new BitSet(new ulong[]{0x80UL});
		public static readonly BitSet _RIGHT_PAREN_in_condition223 = new BitSet(new ulong[]{0x2UL});
	}
	#endregion Follow sets
}
