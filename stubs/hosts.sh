# Stand-ins for the two hosts this machine lacks; sourced by test.sh and start.sh.
# Windows sign-in: a throwaway MIT Kerberos realm (KDC on loopback) with principals for
# this user and for MSSQLSvc/localhost, and a ticket from kinit.
# SQL Server: stubs/sqlserver.py on 127.0.0.1:1433, loaded from db/Sales.sql.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
KRB=${BANK_KRB_DIR:-/tmp/bankcustomerapp-krb}
export KRB5_CONFIG=$KRB/krb5.conf KRB5_KDC_PROFILE=$KRB/kdc.conf KRB5CCNAME=FILE:$KRB/ccache
if ! pgrep -f "krb5kdc -P $KRB/kdc.pid" > /dev/null; then
	rm -rf "$KRB" && mkdir -p "$KRB"
	cat > "$KRB5_CONFIG" <<CONF
[libdefaults]
	default_realm = BANK.TEST
	dns_lookup_kdc = false
	dns_canonicalize_hostname = false
	rdns = false
[realms]
	BANK.TEST = {
		kdc = localhost:18888
	}
[domain_realm]
	localhost = BANK.TEST
CONF
	cat > "$KRB5_KDC_PROFILE" <<CONF
[kdcdefaults]
	kdc_listen = localhost:18888
	kdc_tcp_listen = localhost:18888
[realms]
	BANK.TEST = {
		database_name = $KRB/principal
		key_stash_file = $KRB/stash
		acl_file = $KRB/kadm5.acl
	}
[logging]
	kdc = FILE:$KRB/kdc.log
CONF
	kdb5_util create -s -r BANK.TEST -P "$(head -c 12 /dev/urandom | base64)" > /dev/null 2>&1
	kadmin.local -q "addprinc -randkey $(id -un)" > /dev/null 2>&1
	kadmin.local -q "addprinc -randkey MSSQLSvc/localhost" > /dev/null 2>&1
	kadmin.local -q "ktadd -k $KRB/user.keytab $(id -un)" > /dev/null 2>&1
	krb5kdc -P "$KRB/kdc.pid" > /dev/null 2>&1 < /dev/null
fi
kinit -k -t "$KRB/user.keytab" "$(id -un)"
listening() { python3 -c 'import socket; socket.create_connection(("127.0.0.1", 1433), 1)' 2> /dev/null; }
if ! listening; then
	python3 "$ROOT/stubs/sqlserver.py" >> "$KRB/sqlserver.log" 2>&1 < /dev/null &
	for i in $(seq 50); do listening && break; sleep 0.2; done
fi
