/*
 * NUnit tests that fix the behaviour expected of GuarantingBalanceHelper when amounts are booked
 * against, or given back to, a FinancialDossier and a BuyerGuarantingContract. Each test builds
 * its own objects inline with fresh GuarantingBalance values, calls one static helper method, and
 * then either checks the counters or expects a GuarantingException. The Use and Release methods
 * take the dossier and the contract together and change both balances by the same amount. The
 * reserve (UsedReserveAmout up to ReservedPlafondAmount) is filled before ExtraConsumedAmount
 * grows, and extra is emptied before the reserve shrinks. The without-dossier methods take only
 * the contract and move only AmountInvoicesWithoutDossier.
 */
using NUnit.Framework;
using AlneDex.Entities.Marketplace.Guaranting;
using AlneDex.Entities.Marketplace.Tendering;


namespace Guaranting.Tests
{
    /// <summary>
    /// No setup or teardown is used and no object is shared between tests, so each test's starting
    /// numbers can be read in the test itself and changed without affecting the others.
    /// </summary>
    [TestFixture]
    public class GuarantingBalanceTests
    {
        /// <summary>
        /// Plain release: 4 is in use and there is no extra, so releasing 4 takes UsedReserveAmout
        /// from 4 to 0 on both balances.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_Simple()
        {
            // The m suffix makes the amount a decimal, which is the type every helper call in
            // these tests receives.
            var amount = 4.0m;
            // The dossier and the contract get identical balances, so the asserts after the call
            // show that the same release reaches both objects.
            FinancialDossier finacialDossier = new FinancialDossier()
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 4,
                    ExtraConsumedAmount = 0
                }
            };

            // PlafondTotal and AmountInvoicesWithoutDossier are filled in but never asserted in
            // the release tests, which only check the three Balance counters.
            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 4,
                    ExtraConsumedAmount = 0
                }
            };

            // The starting state is asserted before the call, so a failure after it can't come
            // from a wrong initializer.
            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(4, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(0, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(4, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(0, buyerGuarantingContract.Balance.ExtraConsumedAmount);

            // A single call updates both balances; the dossier and the contract are passed as
            // separate arguments.
            GuarantingBalanceHelper.ReleaseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            // ReservedPlafondAmount is the size of the reserve, and in every release test it is
            // still 10 afterwards; only the used and extra counters move.
            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(0, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(0, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(0, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(0, buyerGuarantingContract.Balance.ExtraConsumedAmount);
        }

        /// <summary>
        /// Extra is released before the reserve. Of the 4 released, 2 clears ExtraConsumedAmount (2
        /// to 0) and the remaining 2 lowers UsedReserveAmout from 10 to 8.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_Extra()
        {
            var amount = 4.0m;
            FinancialDossier finacialDossier = new FinancialDossier()
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 2
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 2
                }
            };

            // Both balances start at used 10 and extra 2, so both should end at used 8 and extra
            // 0.
            GuarantingBalanceHelper.ReleaseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(8, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(0, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(8, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(0, buyerGuarantingContract.Balance.ExtraConsumedAmount);
        }

        /// <summary>
        /// The two balances start with different extras, 2 for the dossier and 5 for the contract,
        /// to show that each is reduced by the amount on its own. Releasing 1 gives 1 and 4, and
        /// because the extra alone covers the 1, UsedReserveAmout stays at 10 on both.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_SmallExtra()
        {
            var amount = 1.0m;
            FinancialDossier finacialDossier = new FinancialDossier()
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 2
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 5
                }
            };

            GuarantingBalanceHelper.ReleaseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(1, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(4, buyerGuarantingContract.Balance.ExtraConsumedAmount);
        }

        /// <summary>
        /// Only 1 is in use and there is no extra to draw on, so releasing 4 would take
        /// UsedReserveAmout to -3; the test expects a GuarantingException instead.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_TooMuch()
        {
            var amount = 4.0m;
            FinancialDossier finacialDossier = new FinancialDossier()
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 1,
                    ExtraConsumedAmount = 0
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 1,
                    ExtraConsumedAmount = 0
                }
            };

            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.ReleaseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract));
        }

        /// <summary>
        /// Used 10 plus extra 5 gives 15 that could be released, less than the 20 asked for. The
        /// call must throw even though each counter on its own is positive.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_TooMuchWithExtra()
        {
            var amount = 20.0m;
            FinancialDossier finacialDossier = new FinancialDossier()
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 5
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 5
                }
            };

            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.ReleaseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract));
        }

        /// <summary>
        /// Extra 3 covers most of the 4 and the remaining 1 empties the reserve, so both counters
        /// end at exactly 0. The release succeeds although UsedReserveAmout alone (1) is smaller
        /// than the amount, because the limit is used plus extra, 1 + 3 = 4.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_ExtraButUsedReserveIsShort()
        {
            var amount = 4.0m;
            FinancialDossier finacialDossier = new FinancialDossier()
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 1,
                    ExtraConsumedAmount = 3
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 1,
                    ExtraConsumedAmount = 3
                }
            };

            GuarantingBalanceHelper.ReleaseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(0, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(0, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(0, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(0, buyerGuarantingContract.Balance.ExtraConsumedAmount);
        }

        /// <summary>
        /// The dossier's balance could release the amount but the contract's can't: the release is
        /// refused and neither balance changes.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_OneBalanceShort()
        {
            FinancialDossier finacialDossier = new FinancialDossier()
            {
                Balance = new GuarantingBalance() { ReservedPlafondAmount = 10, UsedReserveAmout = 10, ExtraConsumedAmount = 0 }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                Balance = new GuarantingBalance() { ReservedPlafondAmount = 10, UsedReserveAmout = 1, ExtraConsumedAmount = 0 }
            };

            // Both balances must be checked before either is changed. Reducing the dossier first
            // and then failing on the contract would leave 6 in the dossier's UsedReserveAmout
            // instead of the 10 asserted below.
            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.ReleaseGuarantingBalance(4.0m, finacialDossier, buyerGuarantingContract));
            Assert.AreEqual(10, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(1, buyerGuarantingContract.Balance.UsedReserveAmout);
        }

        /// <summary>
        /// A negative release must throw. Here the dossier and the contract are built with their
        /// defaults only, so the test relies on the amount being rejected whatever those defaults
        /// hold.
        /// </summary>
        [Test]
        public void ReleaseGuarantingBalance_NegativeAmount()
        {
            var amount = -1.0m;
            FinancialDossier finacialDossier = new FinancialDossier();

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract();

            // This guards the test's premise: if the amount is edited to zero or more, the test
            // fails here instead of quietly checking a different case.
            Assert.Less(amount, 0);

            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.ReleaseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract));
        }

        /// <summary>
        /// Using 4 from an empty reserve of 10 fits entirely inside the reserve, so
        /// UsedReserveAmout goes from 0 to 4 and no extra is consumed.
        /// </summary>
        [Test]
        public void UseGuarantingBalance_Simple()
        {
            var amount = 4.0m;

            FinancialDossier finacialDossier = new FinancialDossier
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 0,
                    ExtraConsumedAmount = 0
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 0,
                    ExtraConsumedAmount = 0
                }
            };

            // Use is the mirror of release and takes the same three arguments: amount, dossier,
            // then contract.
            GuarantingBalanceHelper.UseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(4, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(0, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(4, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(0, buyerGuarantingContract.Balance.ExtraConsumedAmount);

        }

        /// <summary>
        /// The reserve is filled before extra is used. With 8 of 10 used, 2 of the 4 fills the
        /// reserve to 10 and the other 2 becomes ExtraConsumedAmount.
        /// </summary>
        [Test]
        public void UseGuarantingBalance_Extra()
        {
            var amount = 4.0m;

            FinancialDossier finacialDossier = new FinancialDossier
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 8,
                    ExtraConsumedAmount = 0
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 8,
                    ExtraConsumedAmount = 0
                }
            };

            GuarantingBalanceHelper.UseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(2, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(2, buyerGuarantingContract.Balance.ExtraConsumedAmount);
        }

        /// <summary>
        /// With the reserve already full, the whole 4 goes to extra and is added to the 1 already
        /// there: 1 + 4 = 5.
        /// </summary>
        [Test]
        public void UseGuarantingBalance_ExtraOnly()
        {
            var amount = 4.0m;

            FinancialDossier finacialDossier = new FinancialDossier
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 1
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 1
                }
            };

            GuarantingBalanceHelper.UseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(5, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(5, buyerGuarantingContract.Balance.ExtraConsumedAmount);
        }

        /// <summary>
        /// Used 8 together with extra 5 is a state the other use tests don't build. The test
        /// expects the 2 of headroom to fill the reserve to 10 and the other 2 to be added to the
        /// existing extra, 5 + 2 = 7, so existing extra doesn't stop the reserve from being topped
        /// up first.
        /// </summary>
        [Test]
        public void UseGuarantingBalance_ExtraUnusual()
        {
            var amount = 4.0m;

            FinancialDossier finacialDossier = new FinancialDossier
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 8,
                    ExtraConsumedAmount = 5
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 8,
                    ExtraConsumedAmount = 5
                }
            };

            GuarantingBalanceHelper.UseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract);

            Assert.AreEqual(10, finacialDossier.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, finacialDossier.Balance.UsedReserveAmout);
            Assert.AreEqual(7, finacialDossier.Balance.ExtraConsumedAmount);

            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(7, buyerGuarantingContract.Balance.ExtraConsumedAmount);
        }

        /// <summary>
        /// A negative use must throw. The balances are ordinary values with room left in the
        /// reserve, so the sign of the amount is the only thing being tested.
        /// </summary>
        [Test]
        public void UseGuarantingBalance_NegativeAmount()
        {
            var amount = -1.0m;

            FinancialDossier finacialDossier = new FinancialDossier
            {
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 5,
                    ExtraConsumedAmount = 0
                }
            };

            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 5,
                    ExtraConsumedAmount = 0
                }
            };

            Assert.Less(amount, 0);

            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.UseGuarantingBalance(amount, finacialDossier, buyerGuarantingContract));
        }

        /// <summary>
        /// The without-dossier path works on the contract alone. It adds 2 to
        /// AmountInvoicesWithoutDossier (0 to 2) and leaves every Balance counter as it was.
        /// </summary>
        [Test]
        public void UsePlafondWithoutDossier_Simple()
        {
            var amount = 2.0m;
            
            // Every Balance counter is set to 10, so any change to them by the without-dossier
            // call would show up in the asserts below.
            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 10
                }
            };

            // No FinancialDossier is created or passed; this method takes only the amount and the
            // contract.
            GuarantingBalanceHelper.UsePlafondWithoutDossier(amount, buyerGuarantingContract);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.ExtraConsumedAmount);
            Assert.AreEqual(2, buyerGuarantingContract.AmountInvoicesWithoutDossier);
        }

        [Test]
        public void UsePlafondWithoutDossier_NegativeAmount()
        {
            // A negative amount must be refused when booking against the plafond without a
            // dossier, just as for the dossier-based methods.
            var amount = -1.0m;
            
            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 0,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 10
                }
            };

            Assert.Less(amount, 0);
            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.UsePlafondWithoutDossier(amount, buyerGuarantingContract));
        }

        /// <summary>
        /// 50 already recorded plus 60 gives 110, which is more than the PlafondTotal of 100, so
        /// the call is expected to throw. The sum exceeds 100 even without the Balance counters, so
        /// this case holds however those counters are weighed against the limit.
        /// </summary>
        [Test]
        public void UsePlafondWithoutDossier_TooMuch()
        {
            var amount = 60.0m;
            
            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 50,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 10
                }
            };

            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.UsePlafondWithoutDossier(amount, buyerGuarantingContract));
        }

        /// <summary>
        /// Releasing 5 of the 5 recorded takes AmountInvoicesWithoutDossier to 0 and leaves the
        /// Balance counters at 10 each.
        /// </summary>
        [Test]
        public void ReleasePlafondWithoutDossier_Simple()
        {
            var amount = 5.0m;
            
            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 5,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 10
                }
            };

            GuarantingBalanceHelper.ReleasePlafondWithoutDossier(amount, buyerGuarantingContract);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.ReservedPlafondAmount);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.UsedReserveAmout);
            Assert.AreEqual(10, buyerGuarantingContract.Balance.ExtraConsumedAmount);
            Assert.AreEqual(0, buyerGuarantingContract.AmountInvoicesWithoutDossier);
        }

        /// <summary>
        /// A negative release against the plafond must throw, even though 1 is recorded and could
        /// otherwise be released.
        /// </summary>
        [Test]
        public void ReleasePlafondWithoutDossier_NegativeAmount()
        {
            var amount = -1.0m;
            
            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 1,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 10
                }
            };

            Assert.Less(amount, 0);
            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.ReleasePlafondWithoutDossier(amount, buyerGuarantingContract));
        }

        /// <summary>
        /// Only 1 is recorded, so releasing 2 would take AmountInvoicesWithoutDossier to -1; the
        /// test expects a GuarantingException instead.
        /// </summary>
        [Test]
        public void ReleasePlafondWithoutDossier_TooLargeAmount()
        {
            var amount = 2.0m;
            
            BuyerGuarantingContract buyerGuarantingContract = new BuyerGuarantingContract()
            {
                PlafondTotal = 100,
                AmountInvoicesWithoutDossier = 1,
                Balance = new GuarantingBalance()
                {
                    ReservedPlafondAmount = 10,
                    UsedReserveAmout = 10,
                    ExtraConsumedAmount = 10
                }
            };

            Assert.Throws<GuarantingException>(() => GuarantingBalanceHelper.ReleasePlafondWithoutDossier(amount, buyerGuarantingContract));
        }
    }
}
