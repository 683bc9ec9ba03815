// Receipt voucher: what a payer hands over in cash, cheques and card-terminal payments, less a
// discount, saved as one receipt with its balancing accounting document.
import { createApp, ref, reactive, computed, nextTick, onMounted, onBeforeUnmount } from 'vue';
import { api } from '/FrontEnd/Pages/Shared/api.js';

const res = window.res;

// Persian and Arabic-Indic digits to ASCII ones.
const toLatin = s => String(s ?? '').replace(/[۰-۹]/g, d => d.charCodeAt(0) - 0x6F0).replace(/[٠-٩]/g, d => d.charCodeAt(0) - 0x660);
// Persian spelling of the Arabic yeh and kaf, so searches match either.
const norm = s => String(s ?? '').replace(/ي/g, 'ی').replace(/ك/g, 'ک').toLowerCase();
const money = n => Number(n || 0).toLocaleString('en-US');
const fmt = n => (n ? money(n) : '');
const pad = n => String(n).padStart(2, '0');
const DATE = /^\d{4}\/\d{2}\/\d{2}$/;
const TIME = /^([01]\d|2[0-3]):[0-5]\d$/;

// Today in the Persian calendar, as yyyy/MM/dd.
function today() {
  const parts = new Intl.DateTimeFormat('en-US-u-ca-persian-nu-latn', { year: 'numeric', month: '2-digit', day: '2-digit' }).formatToParts(new Date());
  const part = type => parts.find(p => p.type === type).value;
  return `${part('year')}/${part('month')}/${part('day')}`;
}
function nowTime() {
  const d = new Date();
  return pad(d.getHours()) + ':' + pad(d.getMinutes());
}

let rowKey = 0;
const newCheck = () => ({ key: ++rowKey, checkNumber: '', accountNumber: '', checkDate: '', bankId: '', branchCode: '', branchName: '', amount: 0, type: 1, sayadNumber: '', notes: '' });
const newPos = () => ({ key: ++rowKey, bankAccountId: '', liquidityControlId: null, amount: 0, trackingNumber: '' });
const emptyForm = () => ({ payer: null, receiptNumber: '', receiptDate: today(), receiptTime: nowTime(), cashAmount: 0, discountAmount: 0, description: '', checkRows: [], posRows: [] });

const template = `
<div>
  <div class="rv-print-title">{{ res.TitlePage }} - {{ res.ReceiptNumber }} {{ form.receiptNumber }}</div>

  <div class="rv-header rv-no-print">
    <div class="rv-header__title-wrap">
      <div class="rv-header__title"><i class="ti ti-receipt"></i>{{ res.TitlePage }}</div>
    </div>
    <button type="button" class="rv-btn-back" @click="back"><i class="ti ti-arrow-right"></i>{{ res.Back }}</button>
  </div>

  <div class="rv-card">
    <div class="rv-card__header"><i class="ti ti-file-invoice"></i>{{ res.ReceiptInfo }}</div>
    <div class="rv-card__body">
      <div class="rv-grid rv-grid--5">
        <div class="rv-field rv-field--payer-name" style="grid-column: span 2">
          <label class="rv-field__label">{{ res.Payer }} <span class="rv-required">*</span></label>
          <div class="rv-input-group">
            <div class="rv-autocomplete-wrap">
              <input class="rv-field__input" v-model="payerQuery" :placeholder="res.PayerPlaceholder" autocomplete="off"
                     @input="form.payer = null; listOpen = true" @focus="listOpen = true" @blur="listOpen = false"
                     @keydown.enter.prevent="matches[0] && choosePayer(matches[0])" @keydown.esc="listOpen = false">
              <template v-if="listOpen && payerQuery && !form.payer">
                <ul v-if="matches.length" class="rv-autocomplete-list">
                  <li v-for="a in matches" :key="a.id" class="rv-autocomplete-item" @mousedown.prevent="choosePayer(a)">
                    <span class="rv-autocomplete-item__name">{{ a.accountName }}</span>
                    <span class="rv-autocomplete-item__code">{{ a.accountCode }}</span>
                  </li>
                </ul>
                <div v-else class="rv-autocomplete-empty">{{ res.NoMatch }}</div>
              </template>
            </div>
            <button type="button" class="rv-input-group__btn rv-no-print" :title="res.ChoosePayer" @click="openModal"><i class="ti ti-list-search"></i></button>
          </div>
          <span v-if="form.payer" class="rv-field__hint">{{ form.payer.generalAccount }} / {{ form.payer.subAccount }}</span>
        </div>

        <div class="rv-field">
          <label class="rv-field__label">{{ res.ReceiptNumber }}</label>
          <input class="rv-field__input" :value="form.receiptNumber" inputmode="numeric" @input="digits(form, 'receiptNumber', $event)">
        </div>

        <div class="rv-field">
          <label class="rv-field__label">{{ res.ReceiptDate }} <span class="rv-required">*</span></label>
          <div class="rv-input-icon-wrap">
            <input class="rv-field__input" v-model.trim="form.receiptDate" placeholder="yyyy/MM/dd" maxlength="10">
            <i class="ti ti-calendar rv-input-icon"></i>
          </div>
        </div>

        <div class="rv-field rv-time-field">
          <label class="rv-field__label">{{ res.ReceiptTime }}</label>
          <div class="rv-input-icon-wrap">
            <input class="rv-field__input" v-model.trim="form.receiptTime" placeholder="HH:mm" maxlength="5">
            <button type="button" class="rv-input-icon-btn rv-no-print" :title="res.ChooseTime" @click="openTime"><i class="ti ti-clock"></i></button>
          </div>
          <template v-if="timeOpen">
            <div class="rv-time-picker-overlay" @click="timeOpen = false"></div>
            <div class="rv-time-picker-pop" ref="timePop">
              <div class="rv-time-picker-cols">
                <div class="rv-time-picker-col" v-for="col in timeCols" :key="col.key">
                  <div class="rv-time-picker-col-label">{{ res[col.label] }}</div>
                  <div class="rv-time-picker-scroll">
                    <button type="button" v-for="v in col.values" :key="v" :class="{ active: picked[col.key] === v }" @click="picked[col.key] = v">{{ v }}</button>
                  </div>
                </div>
              </div>
              <div class="rv-time-picker-actions">
                <button type="button" class="rv-time-picker-now" @click="setTime(nowTime())">{{ res.Now }}</button>
                <button type="button" class="rv-time-picker-confirm" @click="setTime(picked.h + ':' + picked.m)">{{ res.Confirm }}</button>
              </div>
            </div>
          </template>
        </div>
      </div>

      <div class="rv-grid rv-grid--3">
        <div class="rv-field rv-field--amount" v-for="f in amountFields" :key="f.key">
          <label class="rv-field__label">{{ res[f.label] }}</label>
          <input class="rv-field__input" :value="fmt(form[f.key])" :disabled="!defaults[f.flag]" inputmode="numeric" placeholder="0" @input="amount(form, f.key, $event)">
          <span v-if="!defaults[f.flag]" class="rv-field__hint rv-field__hint--warning"><i class="ti ti-alert-triangle"></i>{{ res[f.warning] }}</span>
          <span v-else class="rv-field__hint">{{ res.Rial }}</span>
        </div>
        <div class="rv-field">
          <label class="rv-field__label">{{ res.Description }}</label>
          <textarea v-model="form.description" rows="2"></textarea>
        </div>
      </div>
    </div>
  </div>

  <div class="rv-card">
    <div class="rv-tabs">
      <button type="button" v-for="t in tabs" :key="t.key" :class="['rv-tab', { 'rv-tab--active': tab === t.key }]" @click="tab = t.key">
        <i :class="'ti ti-' + t.icon"></i>{{ res[t.label] }}<span class="rv-tab__count">{{ form[t.key].length }}</span>
      </button>
    </div>
    <div class="rv-table-toolbar">
      <span v-if="chequeBlocked" class="rv-table-toolbar__hint rv-table-toolbar__hint--warning"><i class="ti ti-alert-triangle"></i>{{ res.NoDaftarCheckWarning }}</span>
      <span v-else class="rv-table-toolbar__hint">{{ tab === 'checkRows' ? res.CheckRowsHint : res.PosRowsHint }}</span>
      <button type="button" class="rv-add-row-btn rv-no-print" :disabled="chequeBlocked" @click="addRow"><i class="ti ti-plus"></i>{{ res.AddRow }}</button>
    </div>
    <div class="rv-table-wrap">
      <table class="rv-table" v-if="tab === 'checkRows'">
        <thead><tr>
          <th class="rv-th rv-th--center">#</th>
          <th class="rv-th" v-for="h in checkHeads" :key="h">{{ res[h] }}</th>
          <th class="rv-th rv-no-print"></th>
        </tr></thead>
        <tbody>
          <tr v-for="(r, i) in form.checkRows" :key="r.key">
            <td class="rv-td rv-row-index">{{ i + 1 }}</td>
            <td class="rv-td"><input :value="r.checkNumber" inputmode="numeric" @input="digits(r, 'checkNumber', $event)"></td>
            <td class="rv-td"><input v-model.trim="r.accountNumber"></td>
            <td class="rv-td"><div class="rv-td-icon-wrap"><input v-model.trim="r.checkDate" placeholder="yyyy/MM/dd" maxlength="10"><i class="ti ti-calendar rv-td-icon"></i></div></td>
            <td class="rv-td"><select class="rv-fit" v-model="r.bankId">
              <option value="">{{ res.Select }}</option>
              <option v-for="b in bankNames" :key="b.id" :value="b.id">{{ b.title }}</option>
            </select></td>
            <td class="rv-td"><input :value="r.branchCode" inputmode="numeric" @input="digits(r, 'branchCode', $event)"></td>
            <td class="rv-td"><input v-model.trim="r.branchName"></td>
            <td class="rv-td"><input :value="fmt(r.amount)" inputmode="numeric" placeholder="0" @input="amount(r, 'amount', $event)"></td>
            <td class="rv-td"><select v-model="r.type"><option v-for="t in checkTypes" :key="t.id" :value="t.id">{{ res[t.label] }}</option></select></td>
            <td class="rv-td"><input :value="r.sayadNumber" inputmode="numeric" maxlength="16" @input="digits(r, 'sayadNumber', $event)"></td>
            <td class="rv-td"><input v-model="r.notes"></td>
            <td class="rv-td rv-td--center rv-no-print"><button type="button" class="rv-row-remove" :title="res.RemoveRow" @click="form.checkRows.splice(i, 1)"><i class="ti ti-trash"></i></button></td>
          </tr>
          <tr v-if="!form.checkRows.length"><td class="rv-table-empty" :colspan="checkHeads.length + 2"><i class="ti ti-file-dollar"></i>{{ res.NoCheckRows }}</td></tr>
        </tbody>
      </table>

      <table class="rv-table" v-else>
        <thead><tr>
          <th class="rv-th rv-th--center">#</th>
          <th class="rv-th" v-for="h in posHeads" :key="h">{{ res[h] }}</th>
          <th class="rv-th rv-no-print"></th>
        </tr></thead>
        <tbody>
          <tr v-for="(r, i) in form.posRows" :key="r.key">
            <td class="rv-td rv-row-index">{{ i + 1 }}</td>
            <td class="rv-td"><select class="rv-fit" v-model="r.bankAccountId" @change="pickBankAccount(r)">
              <option value="">{{ res.Select }}</option>
              <option v-for="b in bankAccounts" :key="b.id" :value="b.id">{{ b.bankName }} - {{ b.accountNumber }} ({{ b.accountTitle }})</option>
            </select></td>
            <td class="rv-td"><div class="rv-fit-text">{{ liquidityText(r) }}</div></td>
            <td class="rv-td"><input :value="fmt(r.amount)" inputmode="numeric" placeholder="0" @input="amount(r, 'amount', $event)"></td>
            <td class="rv-td"><input :value="r.trackingNumber" inputmode="numeric" @input="digits(r, 'trackingNumber', $event)"></td>
            <td class="rv-td rv-td--center rv-no-print"><button type="button" class="rv-row-remove" :title="res.RemoveRow" @click="form.posRows.splice(i, 1)"><i class="ti ti-trash"></i></button></td>
          </tr>
          <tr v-if="!form.posRows.length"><td class="rv-table-empty" :colspan="posHeads.length + 2"><i class="ti ti-credit-card"></i>{{ res.NoPosRows }}</td></tr>
        </tbody>
      </table>
    </div>

    <div class="rv-summary">
      <div v-for="s in summary" :key="s.label" :class="['rv-summary-item', { 'rv-summary-item--total': s.total }]">
        <span class="rv-summary-item__label">{{ res[s.label] }}</span>
        <span class="rv-summary-item__value">{{ money(s.value) }} {{ res.Rial }}</span>
      </div>
    </div>
  </div>

  <div class="rv-toolbar rv-bottom-bar rv-no-print">
    <button type="button" class="rv-tbtn rv-tbtn--primary" :disabled="saving || saved" @click="save">
      <i class="ti ti-device-floppy"></i><span>{{ saving ? res.Saving : res.Save }}</span><small>Ctrl+S</small>
    </button>
    <button type="button" class="rv-tbtn rv-tbtn--danger" @click="reset"><i class="ti ti-file-plus"></i><span>{{ res.New }}</span></button>
    <button type="button" class="rv-tbtn" @click="print"><i class="ti ti-printer"></i><span>{{ res.Print }}</span><small>Ctrl+P</small></button>
  </div>

  <div v-if="modalOpen" class="rv-modal-overlay" @click.self="modalOpen = false">
    <div class="rv-modal">
      <div class="rv-modal__header">
        <span><i class="ti ti-users"></i>{{ res.ChoosePayer }}</span>
        <button type="button" class="rv-modal__close" :title="res.Close" @click="modalOpen = false"><i class="ti ti-x"></i></button>
      </div>
      <div class="rv-modal__search">
        <i class="ti ti-search"></i>
        <input ref="modalSearch" v-model="modalQuery" :placeholder="res.SearchAccounts" @keydown.enter="modalMatches[0] && choosePayer(modalMatches[0])">
      </div>
      <div class="rv-modal__body">
        <ul style="list-style: none; margin: 0; padding: 6px">
          <li v-for="a in modalMatches" :key="a.id" class="rv-autocomplete-item" @click="choosePayer(a)">
            <span class="rv-autocomplete-item__name">{{ a.accountName }} <span class="rv-field__hint">{{ a.generalAccount }} / {{ a.subAccount }}</span></span>
            <span class="rv-autocomplete-item__code">{{ a.accountCode }}</span>
          </li>
        </ul>
        <div v-if="!modalMatches.length" class="rv-table-empty"><i class="ti ti-user-search"></i>{{ res.NoMatch }}</div>
      </div>
    </div>
  </div>

  <div v-if="toast" class="rv-toast rv-no-print"><i :class="'ti ti-' + toast.icon"></i>{{ toast.text }}</div>
  <div v-if="topToast" class="rv-top-toast rv-no-print"><i class="ti ti-alert-triangle"></i>{{ topToast }}</div>
</div>`;

createApp({
  template,
  setup() {
    const accounts = ref([]);
    const bankAccounts = ref([]);
    const bankNames = ref([]);
    // Until the server says otherwise every default account counts as set, so nothing flashes disabled.
    const defaults = reactive({ hasSandogh: true, hasDaftarCheck: true, hasTakhfif: true });
    const form = reactive(emptyForm());
    const payerQuery = ref('');
    const listOpen = ref(false);
    const modalOpen = ref(false);
    const modalQuery = ref('');
    const modalSearch = ref(null);
    const tab = ref('checkRows');
    const saving = ref(false);
    const saved = ref(false);
    const toast = ref(null);
    const topToast = ref('');

    const tabs = [
      { key: 'checkRows', label: 'Checks', icon: 'file-dollar' },
      { key: 'posRows', label: 'PosTerminals', icon: 'credit-card' }
    ];
    const amountFields = [
      { key: 'cashAmount', label: 'CashAmount', flag: 'hasSandogh', warning: 'NoSandoghWarning' },
      { key: 'discountAmount', label: 'DiscountAmount', flag: 'hasTakhfif', warning: 'NoTakhfifWarning' }
    ];
    const checkHeads = ['CheckNumber', 'AccountNumber', 'CheckDate', 'Bank', 'BranchCode', 'BranchName', 'Amount', 'CheckType', 'SayadNumber', 'Notes'];
    const posHeads = ['BankAccount', 'LiquidityControl', 'Amount', 'TrackingNumber'];
    const checkTypes = [{ id: 1, label: 'CheckTypePersonal' }, { id: 2, label: 'CheckTypeThirdParty' }];

    // Accounts whose code or name holds the text, at most 50.
    const search = q => {
      q = norm(toLatin(q).trim());
      const list = q ? accounts.value.filter(a => norm(a.accountCode).includes(q) || norm(a.accountName).includes(q)) : accounts.value;
      return list.slice(0, 50);
    };
    const matches = computed(() => search(payerQuery.value));
    const modalMatches = computed(() => search(modalQuery.value));

    const sum = rows => rows.reduce((s, r) => s + (r.amount || 0), 0);
    const total = computed(() => form.cashAmount + sum(form.checkRows) + sum(form.posRows) - form.discountAmount);
    const summary = computed(() => [
      { label: 'CashAmount', value: form.cashAmount },
      { label: 'ChecksTotal', value: sum(form.checkRows) },
      { label: 'PosTotal', value: sum(form.posRows) },
      { label: 'DiscountAmount', value: form.discountAmount },
      { label: 'Total', value: total.value, total: true }
    ]);
    const chequeBlocked = computed(() => tab.value === 'checkRows' && !defaults.hasDaftarCheck);

    let toastTimer, topTimer;
    function showToast(text, icon = 'alert-triangle') {
      toast.value = { text, icon };
      clearTimeout(toastTimer);
      toastTimer = setTimeout(() => (toast.value = null), 5000);
    }
    function showTop(text) {
      topToast.value = text;
      clearTimeout(topTimer);
      topTimer = setTimeout(() => (topToast.value = ''), 3500);
    }

    // Keeps only the digits of what was typed, warning when anything else was dropped; the input
    // shows the cleaned text (grouped by thousands for amounts).
    function clean(e) {
      const typed = toLatin(e.target.value).replace(/,/g, '');
      const only = typed.replace(/\D/g, '');
      if (only !== typed) showTop(res.DigitsOnly);
      return only;
    }
    function digits(obj, key, e) {
      obj[key] = clean(e);
      e.target.value = obj[key];
    }
    function amount(obj, key, e) {
      obj[key] = Number(clean(e).slice(0, 15)) || 0;
      e.target.value = fmt(obj[key]);
    }

    function choosePayer(a) {
      form.payer = a;
      payerQuery.value = a.accountCode + ' - ' + a.accountName;
      listOpen.value = false;
      modalOpen.value = false;
    }
    async function openModal() {
      modalQuery.value = '';
      modalOpen.value = true;
      await nextTick();
      modalSearch.value?.focus();
    }

    // Time picker: hour and minute columns, filled from the typed time (or now).
    const timeOpen = ref(false);
    const timePop = ref(null);
    const picked = reactive({ h: '00', m: '00' });
    const timeCols = [
      { key: 'h', label: 'Hour', values: Array.from({ length: 24 }, (_, i) => pad(i)) },
      { key: 'm', label: 'Minute', values: Array.from({ length: 60 }, (_, i) => pad(i)) }
    ];
    async function openTime() {
      const t = toLatin(form.receiptTime);
      [picked.h, picked.m] = (TIME.test(t) ? t : nowTime()).split(':');
      timeOpen.value = true;
      await nextTick();
      // Scroll each column to its chosen value.
      timePop.value?.querySelectorAll('button.active').forEach(b => (b.parentElement.scrollTop = b.offsetTop - b.parentElement.offsetTop - 50));
    }
    function setTime(t) {
      form.receiptTime = t;
      timeOpen.value = false;
    }

    function addRow() {
      if (chequeBlocked.value) return;
      form[tab.value].push(tab.value === 'checkRows' ? newCheck() : newPos());
    }
    // A terminal row posts to its bank account's liquidity-control account.
    const bankAccountOf = r => bankAccounts.value.find(b => b.id === r.bankAccountId);
    function pickBankAccount(r) {
      r.liquidityControlId = bankAccountOf(r)?.liquidityControlId ?? null;
    }
    function liquidityText(r) {
      const b = bankAccountOf(r);
      if (!b) return '';
      return b.liquidityControlId ? `${b.liquidityControlCode} - ${b.liquidityControl}` : res.NoLiquidityControl;
    }

    // Checks what the server would refuse, then submits; zero amounts warn at the top.
    async function save() {
      if (saving.value || saved.value) return;
      const date = toLatin(form.receiptDate), time = toLatin(form.receiptTime);
      if (!form.payer) return showToast(res.PayerRequired);
      if (!DATE.test(date)) return showToast(res.DateInvalid);
      if (time && !TIME.test(time)) return showToast(res.TimeInvalid);
      if (form.checkRows.some(r => r.checkDate && !DATE.test(toLatin(r.checkDate)))) return showToast(res.CheckDateInvalid);
      if (form.posRows.some(r => !r.bankAccountId)) return showToast(res.BankAccountRequired);
      if (form.posRows.some(r => !r.liquidityControlId)) return showToast(res.NoLiquidityControl);
      if ([...form.checkRows, ...form.posRows].some(r => !(r.amount > 0))) return showTop(res.RowAmountZero);
      if (total.value <= 0) return showTop(res.TotalZero);

      saving.value = true;
      try {
        const result = await api('ReceiptVoucher', {
          method: 'POST',
          body: {
            payerAccountId: form.payer.id,
            receiptNumber: form.receiptNumber,
            receiptDate: date,
            receiptTime: time,
            cashAmount: form.cashAmount,
            discountAmount: form.discountAmount,
            description: form.description,
            checkRows: form.checkRows.map(r => ({
              checkNumber: r.checkNumber, accountNumber: r.accountNumber, checkDate: toLatin(r.checkDate),
              bankId: r.bankId || null, bankName: bankNames.value.find(b => b.id === r.bankId)?.title ?? '',
              branchCode: r.branchCode, branchName: r.branchName, amount: r.amount, type: r.type,
              sayadNumber: r.sayadNumber, notes: r.notes
            })),
            posRows: form.posRows.map(r => ({ bankAccountId: r.bankAccountId, amount: r.amount, trackingNumber: r.trackingNumber, liquidityControlId: r.liquidityControlId }))
          }
        });
        form.receiptNumber = result.data.receiptNumber;
        saved.value = true;
        showToast(`${result.message || res.Saved} - ${res.ReceiptNumber} ${result.data.receiptNumber}`, 'circle-check');
      } catch (e) {
        showToast(e.message || res.SaveFailed);
      } finally {
        saving.value = false;
      }
    }

    async function loadNextNumber() {
      form.receiptNumber = String(await api('ReceiptVoucher/next-number'));
    }
    async function reset() {
      Object.assign(form, emptyForm());
      payerQuery.value = '';
      saved.value = false;
      tab.value = 'checkRows';
      try { await loadNextNumber(); } catch (e) { showToast(e.message); }
    }
    const print = () => window.print();
    const back = () => history.back();

    function onKey(e) {
      if (e.key === 'Escape') { modalOpen.value = false; timeOpen.value = false; }
      if ((e.ctrlKey || e.metaKey) && e.key.toLowerCase() === 's') { e.preventDefault(); save(); }
    }

    onMounted(async () => {
      window.addEventListener('keydown', onKey);
      try {
        const [accs, banks, names, status] = await Promise.all([
          api('ReceiptVoucher/accounts'), api('ReceiptVoucher/bank-accounts'),
          api('ReceiptVoucher/bank-names'), api('ReceiptVoucher/default-accounts-status'), loadNextNumber()
        ]);
        accounts.value = accs;
        bankAccounts.value = banks;
        bankNames.value = names;
        Object.assign(defaults, status);
      } catch (e) {
        showToast(e.message || res.LoadFailed);
      }
    });
    onBeforeUnmount(() => window.removeEventListener('keydown', onKey));

    return {
      res, form, defaults, accounts, bankAccounts, bankNames, payerQuery, listOpen, matches, modalOpen, modalQuery,
      modalSearch, modalMatches, tab, tabs, amountFields, checkHeads, posHeads, checkTypes, summary, chequeBlocked,
      saving, saved, toast, topToast, timeOpen, timePop, picked, timeCols, fmt, money, nowTime, digits, amount,
      choosePayer, openModal, openTime, setTime, addRow, pickBankAccount, liquidityText, save, reset, print, back
    };
  }
}).mount('#app');
