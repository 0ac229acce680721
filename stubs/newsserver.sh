#!/bin/bash
# Not a stand-in: starts Debian's INN2 news server on 127.0.0.1:119 for the NntpSubscription tests and tries.
# Usage: stubs/newsserver.sh [GROUP]   (as root; installs inn2 if missing, creates GROUP; safe to run again)
set -e
BIN=/usr/lib/news/bin
if ! dpkg-query -W -f='${Status}' inn2 2>/dev/null | grep -q "ok installed"; then
	DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends inn2 || true
	sed -i 's/^#*domain:.*/domain: localdomain/' /etc/news/inn.conf
	DEBIAN_FRONTEND=noninteractive dpkg --configure -a
fi
# innwatch pauses the server whenever the machine's load is high; tests must not depend on the load.
sed -i 's/^doinnwatch:.*/doinnwatch: false/' /etc/news/inn.conf
if ! su news -s /bin/sh -c "$BIN/ctlinnd -t 5 mode" >/dev/null 2>&1; then
	su news -s /bin/sh -c $BIN/rc.news >/dev/null 2>&1 </dev/null
fi
for i in $(seq 30); do
	if timeout 5 bash -c 'exec 3<>/dev/tcp/127.0.0.1/119; read -r l <&3; printf "QUIT\r\n" >&3; [[ $l == 20* ]]' 2>/dev/null; then
		[ -z "$1" ] || su news -s /bin/sh -c "$BIN/ctlinnd newgroup '$1'" >/dev/null
		exit 0
	fi
	sleep 1
done
echo "INN2 does not answer on 127.0.0.1:119" >&2
exit 1
